/*
 * Builds an off-screen group shot of the current party. On Awake it sets the render size to the
 * screen size and spawns one display object for each filled party slot, each posed from the array
 * that matches the party size. WaitForTextToLoad hides the UI root until the hashtag text no
 * longer equals "name" and three LateUpdates have passed, then shows it and raises OnTextLoaded.
 * CaptureScreenshot renders the character camera into the RawImage and returns the UI camera's
 * render.
 */
using UnityEngine;
using System.Collections;
using Sticky.Utils.Services;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using Sticky.Utils;
using Store;

namespace MazeRunner {

	public class SquadMemberScreenshotTaker : AnimatedCharacterDisplay {
		
		/// <summary>
		/// Creates the graphics.
		/// </summary>
		/// <param name="character">Character.</param>
		/// <param name="outfit">Outfit.</param>
		public void CreateGraphics(Character character, CommodityType outfit) {
			CreateCharacterGraphics(character, (CommodityType?)outfit);
		}

		public void PlayAnim(string AnimName) {
			PlayAnimation(AnimName);
		}
	}

	/// <summary>
	/// Squad screenshot taker.
	/// Creates a screenshot of the parties assigned 
	/// </summary>
	public class SquadScreenshotTaker : MonoBehaviour
	{
		private const int FRAMES_TO_WAIT = 3;

        private int SCREENSHOT_WIDTH = 720;
        private int SCREENSHOT_HEIGHT = 1280;

		
		[SerializeField]
		private Camera usedCamera;

		[SerializeField]
		private Camera uiCamera;

		[SerializeField]
		private RawImage texturetoSet;

		[SerializeField]
		private GameObject uiRoot;
		
		[SerializeField]
		private LocalizedText hashtag;

		/// <summary>
		/// Starts with an empty delegate so that Invoke works with no subscribers.
		/// </summary>
		public event Action OnTextLoaded = delegate { };

		private PartyService party;
		private List<GameObject> characters;

		
		[SerializeField]
		private string[]	onePlayerPose;
		[SerializeField]
		private string[]	twoPlayerPoses;
		[SerializeField]
		private string[]	threePlayerPose;
		

		/// <summary>
		/// Incremented in every LateUpdate and reset to zero when a wait begins and again when it
		/// ends.
		/// </summary>
		private int lateUpdateCounter;

		private Texture2D capturedTexture;

		protected void Awake()
		{
			SCREENSHOT_WIDTH = Screen.width;
			SCREENSHOT_HEIGHT = Screen.height;

			party = ServiceLocator.Instance.Get<PartyService>();

			CreateSquad();

			usedCamera.enabled = false;
		}

		protected void OnDestroy()
		{
			if (capturedTexture != null) {
				GameObject.Destroy(capturedTexture);
			}
		}

		protected void LateUpdate()
		{
			lateUpdateCounter++;
		}

		private void CreateSquad ()
		{
			characters = new List<GameObject>();
			string[] correctAnimationArray = GetRightAnimArray(GetCharacterCount());

			int animNumber = 0;

			// Empty slots are skipped and animNumber advances only for filled ones. With slots 0
			// and 2 filled, the count is 2, and those characters get poses 0 and 1 of
			// twoPlayerPoses.
			for (int i= 0; i < party.MaxSlots; i++) {
				PartyService.Slots slot = (PartyService.Slots)i;
				Character character = party.GetCharacterAtSlot(slot);

				if(character != null) {
					GameObject instance = new GameObject();
					instance.transform.SetParent(this.transform, false);
                    instance.transform.Reset(false);
                    instance.transform.localPosition = new Vector3(0, 0, 0);
					
					SquadMemberScreenshotTaker taker = instance.AddComponent<SquadMemberScreenshotTaker>();
					taker.DisplayCharacter(character);

					taker.PlayAnim(correctAnimationArray[animNumber]);
					animNumber++;

					characters.Add(instance);
				}
			}
		}

		private int GetCharacterCount() {
			int characterCount = 0;

			for (int i= 0; i < party.MaxSlots; i++) {
				PartyService.Slots slot = (PartyService.Slots)i;
				Character character = party.GetCharacterAtSlot(slot);

				if(character != null) {
					characterCount++;
				}
			}

			return characterCount;
		}

		public Texture2D CaptureScreenshot()
		{
			if (capturedTexture != null) {
				GameObject.Destroy(capturedTexture);
			}
			// Any earlier capture is destroyed first; the new texture stays owned here, is shown
			// through texturetoSet, and is freed in OnDestroy.
			capturedTexture = GetRenderTextureFromCamera(usedCamera);
			texturetoSet.texture = capturedTexture;

			// The UI camera's render is a new texture that the caller owns.
			return GetRenderTextureFromCamera(uiCamera);
		}

		public void WaitForTextToLoad()
        {
            uiRoot.SetActive(false);

			lateUpdateCounter = 0;
			StartCoroutine(WaitForTextToLoadCorutine());
		}

		private IEnumerator WaitForTextToLoadCorutine()
		{
			while (hashtag.text == "name")
			{
				yield return null;
			}

			// Counts from the reset in WaitForTextToLoad, so frames spent waiting for the text
			// count towards the three.
			while (lateUpdateCounter < FRAMES_TO_WAIT)
			{
				yield return null;
			}

            uiRoot.SetActive(true);
			lateUpdateCounter = 0;
			OnTextLoaded.Invoke();
		}

		private Texture2D GetRenderTextureFromCamera(Camera cam)
		{
			RenderTexture rt = new RenderTexture(SCREENSHOT_WIDTH, SCREENSHOT_HEIGHT, 16);
			rt.antiAliasing = 2;
			cam.targetTexture = rt;
			cam.Render();

			Texture2D screenshot = new Texture2D(rt.width, rt.height, TextureFormat.RGB24, false);
			Graphics.SetRenderTarget(rt);
			screenshot.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
			screenshot.Apply();
			Graphics.SetRenderTarget((RenderTexture)null);

			rt.Release();
			GameObject.Destroy(rt);

			return screenshot;
		}

		/// <summary>
		/// Picks the pose array for 1, 2 or 3 characters; any other count gives null.
		/// </summary>
		private string[] GetRightAnimArray(int ArrayLength) {
			string[] correctAnimationArray = null;

			switch (ArrayLength) {
				case 1:
					correctAnimationArray = onePlayerPose;
					break;
				case 2:
					correctAnimationArray = twoPlayerPoses;
					break;
				case 3:
					correctAnimationArray = threePlayerPose;
					break;
			}

			return correctAnimationArray;
		}
	}
}
