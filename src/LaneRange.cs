/*
 * Describes a span of lanes by signed minimum and maximum indices. It can be built symmetrically
 * from a lane count or from explicit bounds, and its width is max minus min.
 */
using System;

[Serializable]
public class LaneRange {

    /// <summary>
    /// Integer division runs before FloorToInt, so the result is symmetric around zero. For
    /// example, 3 lanes give min -1, max 1 and width 2.
    /// </summary>
    public LaneRange(int laneCount) {
        min = -UnityEngine.Mathf.FloorToInt(laneCount / 2);
        max = UnityEngine.Mathf.FloorToInt(laneCount / 2);
    }

    public LaneRange(int min, int max) {
        this.min = min;
        this.max = max;
    }

    public int min {
        get { return _min; }
        private set { _min = value; }
    }

    public int max {
        get { return _max; }
        private set { _max = value; }
    }

    public int width {
        get { return _max - _min; }
    }

    [UnityEngine.SerializeField]
    private int _min;
    [UnityEngine.SerializeField]
    private int _max;

}
