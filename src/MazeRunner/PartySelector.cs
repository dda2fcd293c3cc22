using Sticky.Utils;
using Sticky.Utils.Services;
using Store;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	//selects characters to party
	public class PartySelector : PartyDisplay
	{

	}
}
