/*
 * A sound as designed: the clips it picks from at random, its volume, a random pitch range and
 * whether it loops.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioAsset : ScriptableObject
{
	[SerializeField]
	private List<AudioClip> clips = new List<AudioClip>();
	[SerializeField]
	private float volume = 1f;
	[SerializeField]
	private float minPitch = 1f;
	[SerializeField]
	private float maxPitch = 1f;
	[SerializeField]
	private bool loop;

	public AudioClip PickClip()
	{
		return clips.Count == 0 ? null : clips[Random.Range(0, clips.Count)];
	}

	public float Volume { get { return volume; } }
	public float Pitch { get { return Random.Range(minPitch, maxPitch); } }
	public bool Loop { get { return loop; } }
}
