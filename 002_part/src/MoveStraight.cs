using UnityEngine;

namespace SolreDex.FighterAnimals {

	/// <summary>
	/// Moves its object straight ahead along its forward axis at speed units per second.
	/// </summary>
	public class MoveStraight : MonoBehaviour {

		public float speed;

		void Update () {
			transform.position += transform.forward * speed * Time.deltaTime;
		}
	}
}
