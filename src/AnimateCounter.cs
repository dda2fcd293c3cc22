/*
 * Counts a localized text label from a start value to a target value over a fixed duration, easing
 * out and rounding to whole numbers shown with dots between thousands groups. Update drives a
 * progress value from 0 to 1 after an optional start delay, and once progress reaches 1 it raises
 * the completion event a single time.
 */
using System;
using UnityEngine;

public class AnimateCounter : MonoBehaviour
{
    private float startValue;
    public float targetValue;

    [SerializeField]
    private float seconds = 3f;

    [SerializeField]
    private Sticky.Utils.LocalizedText text = null;

    /// <summary>
    /// Text to insert before formatted number
    /// </summary>
    [SerializeField]
    private string affix;

    /// <summary>
    /// Text to append after formatted number
    /// </summary>
    [SerializeField]
    private string suffix;

    /// <summary>
    /// Seconds to wait before starting animation on OnEnable
    /// </summary>
    [SerializeField]
    private float startDelaySeconds;

    private float timeWaited;
    private float progress = 0f;
    private bool eventFired;

    public event Action AnimationCompleted = () => { };

    /// <summary>
    /// Setting the start value redraws the label at once at the current progress, so the value
    /// shows before the animation begins.
    /// </summary>
    public float StartValue
    {
        get {
            return startValue;
        }
        set {
            startValue = value;
            SetText();
        }
    }

    public float Duration { get { return seconds; } }
    
    protected void OnEnable()
    {
        progress = 0;
        timeWaited = 0;
        eventFired = false;
    }

    protected void Update()
    {
        if (progress >= 1)
        {
            if (!eventFired)
            {
                eventFired = true;
                AnimationCompleted();
            }

            return;
        }

        // The delay counts from the last enable, because OnEnable resets timeWaited.
        timeWaited += Time.deltaTime;
        if (startDelaySeconds > timeWaited)
        {
            return;
        }

        // Progress grows by elapsed time over the duration: with 3 seconds at 60 frames per
        // second, each frame adds about 0.0056.
        progress += Time.deltaTime / seconds;
        SetText();
    }

    private void SetText()
    {
        float currentValue = Easing.EaseOutQuad(startValue, targetValue, progress);
        string formatted = FormatNumber(Mathf.RoundToInt(currentValue));
        text.text = affix + formatted + suffix;
    }

    private string FormatNumber(int newAmount)
    {
        string stringAmount = newAmount.ToString();

        // One dot for each full group of three digits after the first: 1234567 has 7 digits, so
        // floor(6 / 3) gives 2 dots.
        int amountOfDots = Mathf.FloorToInt((stringAmount.Length - 1) / 3.0f);

        if (amountOfDots == 0)
        {
            return stringAmount;
        }
        
        for (int i = 0; i < amountOfDots; i++)
        {
            // Each insertion adds a character, so the next position moves four further left:
            // 1234567 becomes 1234.567, then 1.234.567.
            stringAmount = stringAmount.Insert(stringAmount.Length - 3 - (4 * i), ".");
        }
        
        return stringAmount;
    }
}
