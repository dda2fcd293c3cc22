/*
 * Keeps the UI anchors by name and tells where in the world one of them lies: the point seen
 * through the anchor's screen position by a camera, at a distance from that camera.
 */
using System.Collections.Generic;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
    public class UIWorldAnchorService : IService
    {
        private readonly Dictionary<string, RectTransform> anchors = new Dictionary<string, RectTransform>();

        public void AddAnchor(string id, RectTransform anchor)
        {
            anchors[id] = anchor;
        }

        public void RemoveAnchor(string id)
        {
            anchors.Remove(id);
        }

        public bool TryGetWorldPosition(string id, Camera camera, float distance, out Vector3 position)
        {
            RectTransform anchor;
            if (!anchors.TryGetValue(id, out anchor))
            {
                position = Vector3.zero;
                return false;
            }
            // An overlay canvas has no camera and lays its elements out in screen pixels.
            Camera canvasCamera = anchor.GetComponentInParent<Canvas>().worldCamera;
            Vector3 screenPoint = canvasCamera == null ? anchor.position : canvasCamera.WorldToScreenPoint(anchor.position);
            position = camera.transform.position + camera.ScreenPointToRay(screenPoint).direction * distance;
            return true;
        }
    }
}
