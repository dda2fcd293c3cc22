using UnityEngine;
using MazeMovement;

// A (trigger not required) collider that can block the ability to slide, specifically for CharacterControllerMazePhysics. 
// If any child collider types are not Box, will crash Gizmos as it is only for debug.
public class BlockSliding : MonoBehaviour 
{
	public void In(Collider c)
	{
		// there's no Components inside from/to levels anymore. need to get the controller from the character.
		CharacterControllerMazePhysics controller = c.GetComponentInChildren<CharacterControllerMazePhysics>();

		if (controller != null)
		{
			controller.SlidePhysics.BlockSliding(this);
		}
	}

	public void Out(Collider c)
	{
		// there's no Components inside from/to levels anymore. need to get the controller from the character.
		CharacterControllerMazePhysics controller = c.GetComponentInChildren<CharacterControllerMazePhysics>();

		if (controller != null)
		{
			controller.SlidePhysics.ReleaseSlidingBlock(this);
		}
	}

	void OnDrawGizmos(){
		BoxCollider[] children = gameObject.GetComponentsInChildren<BoxCollider> ();

		Bounds bounds = new Bounds (children[0].center, children[0].size);

		for(int i = 1; i < children.Length; i++) {
			bounds.Encapsulate (new Bounds (children[i].center, children[i].size));
		}
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube (bounds.center, bounds.size);
	}
}
