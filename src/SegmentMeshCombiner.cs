/*
 * Every call to MeshCombine throws NotImplementedException, whatever segment or lightmap flag is
 * passed.
 */
using UnityEngine;
using MazeEngine;

public static class SegmentMeshCombiner {
    public static void MeshCombine(MazeRuntime.Segment segment, bool preserveLightmap) {
        throw new System.NotImplementedException("Not working for the current platform...");
    }
}
