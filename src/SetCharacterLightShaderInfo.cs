/*
 * Each frame, including in edit mode, publishes the child light's reversed forward direction and
 * its intensity-scaled colour as global shader values.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SetCharacterLightShaderInfo : MonoBehaviour 
{

	private Light alight;

	protected void Awake() {
		alight = GetComponentInChildren<Light>();
	}

	protected void Update()
	{
		if(alight != null) {
			Shader.SetGlobalVector("_WorldLightDirCharacter", -alight.transform.forward);
			Shader.SetGlobalColor("_LightColorCharacter", alight.color * alight.intensity);
		}
	}
}
