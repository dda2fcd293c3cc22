/*
 * Each frame, enables this object's collider only while the chosen clip's state is past the set
 * normalized time and has nonzero weight; otherwise it disables it.
 */
using UnityEngine;
public class ActivateColliderOnAnimationTime : MonoBehaviour {
	[SerializeField]
	private Animation animationComponent;
	[SerializeField]
	private AnimationClip clip;
	[SerializeField]
	private float normalizedTime;
	
	private AnimationState state;
	void Start () {
		state = animationComponent[clip.name];
	}

	void Update () {
		if (state.normalizedTime >= normalizedTime && state.weight > 0) {
			GetComponent<Collider>().enabled = true;
		}
		else {
			GetComponent<Collider>().enabled = false;
		}
	}
}
