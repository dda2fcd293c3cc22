/*
 * Scrolls the renderer material's main texture each frame, adding the smoothed frame time
 * multiplied by each axis speed to an accumulated offset.
 */
using UnityEngine;

public class ScrollTexture : MonoBehaviour {


	public float scrollSpeedX;
	public float scrollSpeedY;

	float startOffsetX;
	float startOffsetY;
	
	float offsetX;
	float offsetY;
	
	void Update () {
		offsetX += (Time.smoothDeltaTime * scrollSpeedX);
		offsetY += (Time.smoothDeltaTime * scrollSpeedY);
		
		GetComponent<Renderer>().material.SetTextureOffset ("_MainTex", new Vector2(startOffsetX + offsetX, startOffsetY + offsetY)); 
	}
}
