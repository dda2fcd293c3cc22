/*
 * Holds a spawn position local to a segment, which Segment.GetSpawnPosition converts to world
 * space.
 */
using UnityEngine;
using MazeEngine;

[System.Serializable]
public class SegmentSpawnData
{
    public Vector3 localPosition;

    public SegmentSpawnData(Vector3 localPosition) {
        this.localPosition = localPosition;
    }
}
