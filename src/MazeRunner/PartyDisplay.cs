/*
 * Base for party screens, holding the inspector-set tile prefab and the area its tiles go under.
 */
using Sticky.Utils;
using Sticky.Utils.LPSystem;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	public abstract class PartyDisplay : MonoBehaviour
	{
		[SerializeField]
		protected GameObject tileButtonPrefab;
		[SerializeField]
		protected Transform partyArea;
	}
}
