/*
 * A MonoBehaviour with no members.
 */
using Store;
using Sticky.Utils;
using Sticky.Utils.Data;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class AwardXPOnResult : MonoBehaviour
	{
	}
}
