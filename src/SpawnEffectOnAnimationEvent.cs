/*
 * SpawnEffect instantiates the prefab of every entry whose name matches, ignoring case, at the
 * position of that entry's spawn location; no parent is set.
 */
using UnityEngine;

public class SpawnEffectOnAnimationEvent : MonoBehaviour
{
	[System.Serializable]
	public class EffectInfo
	{
		public string effectName;

		public GameObject prefab;

		public Transform spawnLocation;
	}

	[SerializeField]
	private EffectInfo[] effects;

	public void SpawnEffect(string name)
	{
		for (int i = 0; i < effects.Length; i++)
		{
			EffectInfo effectInfo = effects[i];
			if (effectInfo.effectName.Equals(name, System.StringComparison.OrdinalIgnoreCase))
			{
				GameObject gameObject = Object.Instantiate<GameObject>(effectInfo.prefab);
				gameObject.transform.position = effectInfo.spawnLocation.position;
			}
		}
	}
}
