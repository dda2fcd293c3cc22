/*
 * Drives a progress bar by scaling a transform's X axis, easing the shown value toward the target
 * progress every frame in unscaled time.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScaledProgressBar : MonoBehaviour
{
    // ProgressBar Properties

    [SerializeField]                private Transform bar;
    [SerializeField]                private float     initialProgress;
    private                         float?    _progress;
    private                         float     visualProgress;

    public float progress
    {
        // The first read stores the clamped initial value, so an initial 1.5 reads back as 1.
        get { return _progress ?? (_progress = Mathf.Clamp01(initialProgress)).Value; }
        set { _progress = Mathf.Clamp01(value); }
    }

    private void Awake()
    {
        visualProgress = initialProgress;
    }

    public void Force(float f)
    {
        // Sets both values so the bar jumps with no easing. The visual value itself is not
        // clamped.
        visualProgress = f;
        progress = f;
    }

    private void Update()
    {
        // At 60 fps, each frame closes about a sixth of the remaining gap.
        visualProgress = Mathf.Lerp(visualProgress, progress, Time.unscaledDeltaTime * 10f);
        Vector3 s = bar.localScale;
        s.x = visualProgress;
        bar.localScale = s;
    }
}
