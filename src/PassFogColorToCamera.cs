/*
 * Keeps this camera's background colour equal to the current fog colour, updated every LateUpdate
 * so that fog changes show at once.
 */
using UnityEngine;

public class PassFogColorToCamera : MonoBehaviour
{
	void LateUpdate()
	{
		//Camera.backgroundColor is basically the "leftover" color that will fill in any of the skybox's gaps.
		//We will use a dynamic RenderSettings value to edit our Camera.backgroundColor.
		GetComponent<Camera>().backgroundColor = RenderSettings.fogColor;
	}
}
