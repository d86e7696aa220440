/*
 * On Start, plays the named clip on the attached Animation at the set speed, looping it if
 * requested.
 */
using UnityEngine;

public class SetAnimation : MonoBehaviour
{
	public string animName;
	public bool loop;
	public float speed = 1.0f;

	private void Start()
	{
		// An unknown clip name gives null here, so playback is skipped.
		if(GetComponent<Animation>()[animName] != null)
		{
			GetComponent<Animation>()[animName].speed = speed;
			GetComponent<Animation>().Play(animName);

			if(loop)
				GetComponent<Animation>()[animName].wrapMode = WrapMode.Loop;
		}
	}

	// Update is called once per frame
	void Update () 
	{
	
	}
}
