using UnityEngine;

namespace SolreDex.FighterAnimals.Hardware {

	/// <summary>
	/// Ski camera: keeps the offset it had from fighter1 when it took that fighter on, so it moves
	/// down the slope with the skier.
	/// </summary>
	public class SkiCameraFollow : MonoBehaviour {

		public GameObject fighter1;

		Vector3 offset;
		/// <summary>
		/// The fighter the offset was measured from; Skiing may assign fighter1 after Start.
		/// </summary>
		GameObject offsetFrom;

		void Start () {
			TakeOffset();
		}

		void TakeOffset () {
			if (fighter1 != null) {
				offset = transform.position - fighter1.transform.position;
				offsetFrom = fighter1;
			}
		}

		void LateUpdate () {
			if (fighter1 == null) {
				return;
			}
			if (fighter1 != offsetFrom) {
				TakeOffset();
			}
			transform.position = fighter1.transform.position + offset;
		}
	}
}
