/*
 * Marks the root of an AI-driven object: its actions find it up their parent chain and read its
 * position, and target providers point at other entities.
 */
using UnityEngine;

namespace Sticky.Utils.Entities
{
	public class Entity : MonoBehaviour
	{
	}
}
