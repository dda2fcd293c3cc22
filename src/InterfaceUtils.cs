/*
 * Holds a single shared float constant and has no behavior.
 */
using UnityEngine;

using MazeRunner;
using Ads;

using UnityEngine.UI;


using Store;


public class InterfaceUtils : MonoBehaviour
{
    public const float SCALE_FACTOR_HACK = 0.845f;
}
