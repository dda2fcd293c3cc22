/*
 * Shares a picture of the current party. A click dims input and spawns a screenshot-taker prefab
 * at the campsite's character screenshot transform, then waits for the taker to report that its
 * text is ready. The callback hides the campsite characters, captures the image and restores
 * input. SocialShare then writes the picture as a JPEG into the temporary cache folder and opens
 * an Android share chooser. Dimming uses the flow layer stack, which must be registered through
 * RegisterFlowLayerStack before any click.
 */
using System.Collections.Generic;
using MazeRunner;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using UnityEngine;
using UnityEngine.UI;

namespace GalvaVik
{
    public class ShareButtonHandler : MonoBehaviour, ILayerStackInteractor
    {
        [SerializeField]
        private UIElement buttonElement;
        [SerializeField]
        private Button button;
        [SerializeField]
        private GameObject screenshotTakerPrefab;

        private CampSiteService campsiteService;
        private Texture2D shareImage;
        private GameObject screenshotTakerInstance;

        [SerializeField]
        private FlowCanvas dimCanvas;

        protected FlowLayerStack flowLayerStack;
        /// <summary>
        /// Holds each dim layer pushed by SetInput(false) so that SetInput(true) removes that same
        /// layer; an enable with an empty stack does nothing.
        /// </summary>
        private Stack<FlowLayer> dimStack = new Stack<FlowLayer>();

        protected void Start()
        {
            campsiteService = ServiceLocator.Instance.Get<CampSiteService>();

            if (buttonElement != null)
            {
                buttonElement.Get<StickyButton>().Subscribe(OnClick);
            }
            if (button != null)
            {
                button.onClick.AddListener(OnClick);
            }
        }

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        private void OnClick()
        {
            // The dim layer stays up from here until OnLoadedScreenshotTaker restores input.
            SetInput(false);
            PrepareScreenshotTaker();
        }

        private void PrepareScreenshotTaker()
        {
            // The spawn transform comes from the current campsite, so there is nothing to place
            // the taker at without one.
            if (campsiteService.CurrentCampSite == null)
            {
                throw new System.Exception("[ShareButtonHandler] Unable to take screenshot as there is no campsite-service");
            }

            Transform location = campsiteService.CurrentCampSite.CharacterScreenshotLocation;
            // The instance is kept in a field so that the callback can fetch its
            // SquadScreenshotTaker again and destroy it afterwards.
            screenshotTakerInstance = Instantiate(screenshotTakerPrefab, location.position, location.rotation) as GameObject;

            SquadScreenshotTaker screenshotTaker = screenshotTakerInstance.GetComponent<SquadScreenshotTaker>();
            if (screenshotTaker == null)
            {
                throw new System.Exception("[ShareButtonHandler] Missing screenshot-taker");
            }

            // The handler is subscribed before the wait starts, so it is already in place however
            // soon the taker raises the event.
            screenshotTaker.OnTextLoaded += OnLoadedScreenshotTaker;
            screenshotTaker.WaitForTextToLoad();
        }

        private void OnLoadedScreenshotTaker()
        {
            SquadScreenshotTaker screenshotTaker = screenshotTakerInstance.GetComponent<SquadScreenshotTaker>();
            screenshotTaker.OnTextLoaded -= OnLoadedScreenshotTaker;

            // Campsite characters are hidden only around the capture and are shown again once the
            // share request has been issued.
            campsiteService.CurrentCampSite.HideCharacters();
            shareImage = screenshotTaker.CaptureScreenshot();
            SetInput(true);

            // RequestShare writes the image to a file before it returns, so destroying the texture
            // straight afterwards leaves the shared file intact.
            SocialShare.RequestShare(string.Empty, shareImage);

            campsiteService.CurrentCampSite.ShowCharacters();
            // The taker's own OnDestroy frees its intermediate character texture, so both textures
            // are released here.
            Destroy(shareImage);
            Destroy(screenshotTakerInstance);
        }

        private void SetInput(bool enable)
        {
            if (enable)
            {
                if (dimStack.Count > 0)
                {
                    FlowLayer dimLayer = dimStack.Pop();
                    flowLayerStack.RemoveLayer(dimLayer);
                }
            }
            else
            {
                FlowLayer dimLayer = flowLayerStack.PushLayer(dimCanvas);
                dimStack.Push(dimLayer);
            }
        }
    }

    public static class SocialShare {
		
        public static void RequestShare(string text, Texture2D image) {
			//To make sure we are pixel perfect we create our own image and save it to disk
			//Based on the type of path given to us. This image is then passed to the phones
			//sharing functions that share the given image, with the given text :)
            string tempPath = SaveImageInTempFolder(image, "GalvaVikRunner");
            RequestAndroidShare(text, tempPath);
        }

        private static string SaveImageInTempFolder(Texture2D image, string fileName)
        {
			JPGEncoder jpgGenerator = new JPGEncoder(image, 70f);
            jpgGenerator.DoEncoding();
            var bytes = jpgGenerator.GetBytes();
            // The fixed file name means each share overwrites the previous image in
            // Application.temporaryCachePath.
            string path = string.Format("{0}/{1}.jpg", Application.temporaryCachePath, fileName);
            System.IO.File.WriteAllBytes(path, bytes);
            return path;
        }

        private static void RequestAndroidShare(string text, string imagePath)
        {
          Debug.Log("[AndroidSocialShare] Invoking share");
          AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
          AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");

          AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", new object[]{"file://" + imagePath});
          AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", new object[0]);
          intentObject.Call<AndroidJavaObject>("setAction", new object[]{intentClass.GetStatic<string>("ACTION_SEND")});
          intentObject.Call<AndroidJavaObject>("putExtra", new object[]{intentClass.GetStatic<string>("EXTRA_TEXT"), text});
          intentObject.Call<AndroidJavaObject>("putExtra", new object[]{"android.intent.extra.STREAM", uriObject});
          intentObject.Call<AndroidJavaObject>("setType", new object[]{"image/jpeg"});
          AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", new object[]{intentObject, "Share"});

          // The chooser is started from the current activity, read from the static field of
          // Unity's UnityPlayer class.
          AndroidJavaClass unityActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
          AndroidJavaObject currentActivity = unityActivity.GetStatic<AndroidJavaObject>("currentActivity");
          currentActivity.Call("startActivity", jChooser);
        }
    }
}
