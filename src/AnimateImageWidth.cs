/*
 * Animates an image's horizontal size from a start fraction to a target fraction of its width,
 * easing out over a set number of seconds after an optional delay. OnEnable records the reference
 * width and restarts the animation, and StartAnimation can be called again after the fractions
 * change.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimateImageWidth : MonoBehaviour
{
    [SerializeField]
    private float seconds = 3f;

    [SerializeField]
    private Image image = null;

    [SerializeField]
    private float startDelaySeconds;

    public float targetWidthPercentage;
    public float targetStartPercentage;

    private float fullWidth;
    private bool fullWidthRecorded;
    private float startWidth;
    private float targetWidth;

    private float timeWaited;
    private float delta;

    protected void OnEnable()
    {
        // The width present at the first enable becomes the full-width reference that StartAnimation
        // multiplies.
        if (!fullWidthRecorded)
        {
            fullWidth = image.rectTransform.rect.size.x;
            fullWidthRecorded = true;
        }
        StartAnimation();
    }

    public void StartAnimation()
    {
        // Fractions are of that reference: 0.5 on a 200-unit-wide image targets 100 units.
        targetWidth = fullWidth * targetWidthPercentage;
        startWidth = fullWidth * targetStartPercentage;

        delta = 0f;
        timeWaited = 0f;
        image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, startWidth);
    }

    protected void Update()
    {
        if (delta >= 1f)
        {
            return;
        }

        timeWaited += Time.deltaTime;
        if (startDelaySeconds > timeWaited)
        {
            return;
        }

        delta += Time.deltaTime / seconds;
        float newWidth = Easing.EaseOutQuad(startWidth, targetWidth, delta);
        image.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, newWidth);
    }
}
