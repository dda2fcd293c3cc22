using UnityEngine;

/// <summary>
/// Put this on the object that is triggered for debug fly out.
/// Will turn off the object automatically on Start().
/// </summary>
public class DisableUIOverlay : MonoBehaviour
{
	protected void Start()
	{
		gameObject.SetActive(false);
	}
}
