/*
 * Scrolls the renderer's material texture horizontally by scrollSpeed UV units per second; the
 * vertical offset stays zero.
 */
using UnityEngine;

public class TextureScroller : MonoBehaviour {

	public float scrollSpeed;
	private float offsetX = 0;
	private float offsetY = 0;
	
	// Update is called once per frame
	void Update () {
		
		offsetX += scrollSpeed*Time.deltaTime;
		
		renderer.material.mainTextureOffset = new Vector2 (offsetX, offsetY);
		
	}
}
