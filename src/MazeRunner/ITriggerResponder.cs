/*
 * Receives Unity trigger enter and exit events, together with the other collider.
 */
using UnityEngine;

namespace MazeRunner 
{
public interface ITriggerResponder
{
	void OnTriggerEnter (Collider c);

	void OnTriggerExit(Collider c);
}

}
