/*
 * MonoBehaviour component with no fields or behaviour of its own.
 */
using Sticky.Utils.Services;
using UnityEngine;

namespace Sticky.Utils.Flow
{
    public class SortUICamerasBasedOnSceneHierarchy : MonoBehaviour
    {
    }
}
