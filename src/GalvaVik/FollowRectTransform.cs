/*
 * Each frame, places this object at the followed RectTransform's world position, shifted by a
 * fixed 2D offset.
 */
using UnityEngine;

namespace GalvaVik
{
    public class FollowRectTransform : MonoBehaviour
    {
        [SerializeField] private RectTransform rectToFollow;
        [SerializeField] private Vector2 offset;

        protected void Update()
        {
            transform.position = rectToFollow.position + (Vector3)offset;
        }
    }
}
