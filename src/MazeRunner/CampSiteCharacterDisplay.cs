/*
 * Animated character display tagged with the party slot whose character the camp site places in
 * it.
 */
using SyviLia.Story;
using UnityEngine;

namespace MazeRunner
{
public class CampSiteCharacterDisplay : AnimatedCharacterDisplay
{
    [SerializeField]
    private PartyService.Slots slot;

    public PartyService.Slots Slot { get { return slot; } }
}
}
