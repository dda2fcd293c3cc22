/*
 * Plays AudioAssets on its AudioSource. Blast plays one shot on a player of its own: without a
 * position the sound is not placed in the world; with one it plays there, and the player is
 * destroyed when its clip has run.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AudioPlayer : MonoBehaviour
{
	public bool isPlaying
	{
		get { return Source.isPlaying; }
	}

	private AudioSource Source
	{
		get { return GetComponent<AudioSource>(); }
	}

	public static void Blast(AudioAsset asset)
	{
		Blast(asset, Vector3.zero, 1f, 1f, 0f);
	}

	public static void Blast(AudioAsset asset, Vector3 position)
	{
		Blast(asset, position, 1f, 1f, 1f);
	}

	public static void Blast(AudioAsset asset, Vector3 position, float volume, float pitch)
	{
		Blast(asset, position, volume, pitch, 1f);
	}

	private static void Blast(AudioAsset asset, Vector3 position, float volume, float pitch, float spatialBlend)
	{
		var player = new GameObject("Blast " + asset.name).AddComponent<AudioPlayer>();
		AudioSource source = player.Source;
		player.transform.position = position;
		source.spatialBlend = spatialBlend;
		player.PlayAsset(asset, pitch);
		source.volume *= volume;
		Destroy(player.gameObject, source.clip == null ? 0f : source.clip.length / source.pitch);
	}

	public void PlayAsset(AudioAsset asset, float pitch = 1f)
	{
		AudioSource source = Source;
		source.clip = asset.PickClip();
		source.volume = asset.Volume;
		source.pitch = asset.Pitch * pitch;
		source.loop = asset.Loop;
		source.Play();
	}

	public void Stop()
	{
		Source.Stop();
	}
}
