/*
 * Picks a quality tier when this flow action activates and applies it. The tier comes from the
 * LowEndDetection flags, and the low-end flag is checked first, so a device flagged as both is
 * treated as low-end. Each tier sets a quality level index and a target frame rate.
 * LowerResolution then renders at a reduced size on low-end devices, and on the other tiers only
 * for screens above 250 dpi. It works from ScreenSize's original dimensions and writes the scaled
 * size back through ScreenSize.SetResolution.
 */
using UnityEngine;
using Sticky.Utils.Flow;
using Utils;
using Environment = Sticky.Utils.Flow.Environment;

namespace GalvaVik
{
    public class ApplyQualitySettings : FlowAction
    {
        protected override void OnActivate()
        {
            // Base activation runs first, and the settings are applied only after it.
            base.OnActivate();
            ApplySettings();
        }

        private void ApplySettings()
        {
            Debug.Log("[ApplyQualitySettings] APPLIED QUALITY SETTINGS: " + (LowEndDetection.IsLowEnd ? "Low" : LowEndDetection.IsMidRange ? "Mid" : "High"));

            // Quality indices 0, 1 and 2 select entries in the project's quality list for low, mid
            // and high. Low-end is capped at 30 fps and the other tiers at 60.
            if (LowEndDetection.IsLowEnd)
            {
                LowerResolution();

                QualitySettings.SetQualityLevel(0);
                Application.targetFrameRate = 30;
            }
            else if (LowEndDetection.IsMidRange )
            {
                QualitySettings.SetQualityLevel(1);
                Application.targetFrameRate = 60;
            }
            else
            {
                QualitySettings.SetQualityLevel(2);
                Application.targetFrameRate = 60;
            }

            Debug.Log("[ApplyQualitySettings] Dpi: " + Screen.dpi);

            // Low-end devices have already lowered their resolution above, so they are excluded
            // here to avoid a second call.
            if (!LowEndDetection.IsLowEnd && Screen.dpi > 250)
            {
                LowerResolution();
            }
        }

        private void LowerResolution()
        {
            // The target is 800x480 in landscape and 480x800 otherwise, so a square screen gets
            // the portrait target.
            var widthTarget = ScreenSize.OriginalWidth > ScreenSize.OriginalHeight ? 800 : 480;
            var heightTarget = ScreenSize.OriginalWidth > ScreenSize.OriginalHeight ? 480 : 800;

            var widthDivider = (float)ScreenSize.OriginalWidth / widthTarget;
            var heightDivider = (float)ScreenSize.OriginalHeight / heightTarget;
            // Dividing by the smaller ratio brings one side to its target and leaves the other at
            // or above its own. For example, 1000x600 gives ratios 1.25 and 1.25, which yields
            // exactly 800x480.
            var lowest = Mathf.Min(widthDivider, heightDivider);

            // The clamp means the screen is never upscaled and never shrunk by more than 1.7x. For
            // example, 1920x1080 gives ratios 2.4 and 2.25, the divisor clamps to 1.7, and the
            // result is 1129x635.
            var frac = Mathf.Clamp(lowest, 1, 1.7f);

            Debug.Log("[ApplyQualitySettings] Orig Dpi: " + ScreenSize.OriginalDpi);
            Debug.Log("[ApplyQualitySettings] Lowest: " + lowest + " widthRatio: "+widthDivider + " heightRatio: "+heightDivider);
            Debug.Log("[ApplyQualitySettings] Actual resolution: " + ScreenSize.OriginalWidth + ", " + ScreenSize.OriginalHeight);
            Debug.Log("[ApplyQualitySettings] Target resulution: " + Mathf.FloorToInt(ScreenSize.OriginalWidth / frac) + " - " + Mathf.FloorToInt(ScreenSize.OriginalHeight / frac) + " frac: " + frac);

            // FloorToInt rounds each scaled dimension down to whole pixels.
            ScreenSize.SetResolution(Mathf.FloorToInt(ScreenSize.OriginalWidth / frac), Mathf.FloorToInt(ScreenSize.OriginalHeight / frac));
            Debug.Log("[ApplyQualitySettings] ScreenSize: " + ScreenSize.CurrentWidth + " : " + ScreenSize.CurrentHeight + " dpi: " + ScreenSize.CurrentDpi);
        }
    }
}
