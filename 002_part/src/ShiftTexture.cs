/*
 * Scrolls the renderer's main texture along direction, using only the fractional part of time
 * times speed so the offset wraps.
 */
using UnityEngine;
using System;
public class ShiftTexture : MonoBehaviour {
	
	public Vector2 direction = new Vector2	(0,-1);
	public float speed = 2;
	
	void Start () {
	}
	
	void Update () {
		var t = (Time.time * speed);
		var ot = t - (float)Math.Floor(t);
		GetComponent<Renderer>().material.mainTextureOffset = direction * ot;
	}
}
