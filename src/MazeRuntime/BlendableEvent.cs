using UnityEngine;
using Sticky.Utils;

namespace MazeRuntime {
/// <summary>
/// Event dispatched when a blendable is added.
/// </summary>
public class BlendableAddedEvent: IEvent 
{
	public ILayerBlendable	layerBlendable;
}

/// <summary>
/// Event dispatched when a blendable is removed.
/// </summary>
public class BlendableRemovedEvent: IEvent 
{
	public ILayerBlendable	layerBlendable;
}

}	// namespace
