/*
 * Shows a localized string once the localization service reports that loading has finished, then
 * fades the graphic in and re-applies any variables set earlier. Variables are stored by key and
 * pushed into the current string item; an image variable is appended to a sprite list and
 * referenced by its index through an inline img tag, which switches on image formatting. After
 * each text change in play mode, a coroutine measures best fit once, fixes fontSize to an allowed
 * size and turns best fit off. Awake captures the inspector's best-fit and overflow settings so
 * every measurement starts from them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Sticky.Utils.Localization;
using Sticky.Utils.Services;

namespace Sticky.Utils
{
    [ExecuteInEditMode]
    public class LocalizedText : TextWithImage
    {
        /// <summary>
        /// Added to the rounded best-fit size, and used as the default charWidth of image tags.
        /// </summary>
        const int ERROR_MARGING = 3;
        [SerializeField]
        private SerializedString locText;
        [SerializeField]
        private float fadeInTime = 0.3f;

        [SerializeField]
        private bool forceRichText;

        /// <summary>
        /// Every value set by key is kept here so OnLoaded can apply it again once translations
        /// arrive.
        /// </summary>
        private Dictionary<string, StringItem> setVariables = new Dictionary<string, StringItem>();
        LocalizationService localization;
        StringItem item;

        bool bestFit;
        VerticalWrapMode verticalOriginal;
        HorizontalWrapMode horizontalOriginal;

        /// <summary>
        /// Must stay in ascending order, because ClampFontSize keeps the last entry that is smaller
        /// than the size.
        /// </summary>
        int[] allowedFontSizes = new int[] { 30, 40, 50, 56, 64, 75 };

        List<Sprite> variableSprites = new List<Sprite>();
        
        public SerializedString SerializedString
        {
            get { return locText; }
        }

        protected override bool UseImageFormatting
        {
            get
            {
                return variableSprites.Count > 0;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Captured here because BakeBestFit later turns resizeTextForBestFit off, and later
            // text changes still need to re-measure.
            bestFit = resizeTextForBestFit;
            verticalOriginal = verticalOverflow;
            horizontalOriginal = horizontalOverflow;
            if (item == null && locText != null)
            {
                item = locText.value;
            }
        }
        protected override void OnEnable()
        {
            base.OnEnable();
            if (Application.isPlaying)
            {
                localization = ServiceLocator.Instance.Get<LocalizationService>();
                if (localization.LoadingFinished)
                {
                    OnLoaded();
                }
                else
                {
                    localization.OnLocalizationLoaded += OnLoaded;
                }
            }
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            if (Application.isPlaying && localization != null)
            {
                localization.OnLocalizationLoaded -= OnLoaded;
            }
            // The coroutine was started by name, so it can only be stopped by the same string.
            StopCoroutine("BakeBestFit");
        }

        protected override Sprite GetSprite(int id)
        {
            // An img tag index with no matching sprite yields null.
            if (id < 0 || id >= variableSprites.Count)
            {
                return null;
            }
            return variableSprites[id];
        }

        IEnumerator BakeBestFit()
        {
            if (bestFit)
            {
                verticalOverflow = verticalOriginal;
                horizontalOverflow = horizontalOriginal;
                resizeTextForBestFit = true;
                cachedTextGenerator.Invalidate();
                UpdateGeometry();
                yield return null;    //needs at least 2 yields to be processed correctly
                yield return null;
                // For example, fontSizeUsedForBestFit 96 with pixelsPerUnit 2 gives 48, which is
                // clamped to the min and max sizes; 48 + 3 = 51, which is then snapped down to 50.
                float bestFitSize = Mathf.Clamp(cachedTextGenerator.fontSizeUsedForBestFit / pixelsPerUnit, resizeTextMinSize, resizeTextMaxSize);
                fontSize = Mathf.RoundToInt(bestFitSize) + ERROR_MARGING;
            }
            // Runs even without best fit, so an inspector size such as 45 becomes 40.
            fontSize = ClampFontSize(fontSize);
            supportRichText = forceRichText;
            verticalOverflow = VerticalWrapMode.Overflow;
            resizeTextForBestFit = false;
        }

        public void SetVariable(string key, StringItem val)
        {
            // item can still be null if this is called before Awake.
            if (item == null)
            {
                item = locText.value;
            }
            // Removing first lets a repeated key replace its value instead of throwing.
            setVariables.Remove(key);
            setVariables.Add(key, val);
            item.SetParameter(key, val);
            UpdateText(item);
        }

        public void SetImageVariable(string key, Sprite sprite, int charWidth = ERROR_MARGING, float scale = 1)
        {
            // Ids are never reused, so each call appends a sprite, even when the key is repeated.
            int id = variableSprites.Count;
            variableSprites.Add(sprite);
            SetVariable(key, new UnlocalizedStringItem(string.Format("<img src=\"{0}\" charWidth=\"{1}\" scale=\"{2}\"/>", id, charWidth, scale), StringItem.Effect.NoEffect));
        }

        private void OnLoaded()
        {
            UpdateText(item);
            CrossFadeAlpha(1, fadeInTime, true);
            // Keys are copied because SetVariable removes and re-adds entries, which would break
            // enumeration of the live dictionary.
            List<string> keys = new List<string>(setVariables.Keys);
            foreach (var k in keys)
            {
                SetVariable(k, setVariables[k]);
            }
        }

        public void UpdateText(StringItem itemA)
        {
            if (itemA == null) {
                Debug.LogError("string item is null!");
            }
            else
            {
                if (item != null) {
                    // The previous item's effect carries over onto the new item.
                    itemA.TextEffect = item.TextEffect;
                }
                item = itemA;
                text = itemA.Value;
            }

            // Coroutines can't start on an inactive object, and in edit mode no measurement is
            // done.
            if (gameObject.activeInHierarchy && Application.isPlaying)
            {
                StartCoroutine("BakeBestFit");
            }
        }

        int ClampFontSize(int fontSize)
        {
            // A size below every entry becomes 30, and 80 becomes 75; a size that is already
            // allowed is kept.
            if (!allowedFontSizes.Contains(fontSize))
            {
                int newSize = allowedFontSizes[0];
                for (int i = 0; i < allowedFontSizes.Length; i++)
                {
                    if (allowedFontSizes[i] < fontSize)
                    {
                        newSize = allowedFontSizes[i];
                    }
                }
                fontSize = newSize;
            }
            return fontSize;
        }
    }
}
