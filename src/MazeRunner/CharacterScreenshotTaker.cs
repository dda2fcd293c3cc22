/*
 * Shows the character and outfit currently selected in CharacterEditingService, plays its
 * animation, and renders it off-screen on request.
 */
using UnityEngine;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
    public class CharacterScreenshotTaker : AnimatedCharacterDisplay
    {
        private const int SCREENSHOT_WIDTH = 720;
        private const int SCREENSHOT_HEIGHT = 1280;

        [SerializeField]
        private Camera usedCamera;

        private CharacterEditingService editingService;

        protected void Awake()
        {
            // The camera is disabled so that it renders only when CaptureScreenshot calls Render
            // directly.
            usedCamera.enabled = false;

            editingService = ServiceLocator.Instance.Get<CharacterEditingService>();
            CreateCharacterGraphics(editingService.CurrentCharacter, (CommodityType?)editingService.CurrentOutfitType);

            PlayAnimation(this.AnimationName);
        }

        public Texture2D CaptureScreenshot()
        {
            // Renders into a 720×1280 render texture with a 16-bit depth buffer and 2× MSAA, and
            // reads it back into an RGB24 texture. The render texture is then released, and the
            // caller owns the returned Texture2D.
            RenderTexture rt = new RenderTexture(SCREENSHOT_WIDTH, SCREENSHOT_HEIGHT, 16);
            rt.antiAliasing = 2;
            usedCamera.targetTexture = rt;
            usedCamera.Render();

            Texture2D screenshot = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
            Graphics.SetRenderTarget(rt);
            screenshot.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
            screenshot.Apply();
            Graphics.SetRenderTarget((RenderTexture)null);

            rt.Release();
            GameObject.Destroy(rt);

             return screenshot;
        }
    }
}
