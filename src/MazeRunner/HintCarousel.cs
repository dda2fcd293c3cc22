/*
 * Rotates localized hints inside this object's rect. When enabled, it gets the element builder and
 * hint library from the service locator and shows the first hint; Update then shows another each
 * time the display timer expires. Each switch builds a new element, fades it in and fades the
 * previous one out in parallel coroutines, destroying the old one when its fade ends.
 */
using UnityEngine;
using Sticky.Utils.Services;
using System.Collections;
using System.Collections.Generic;
using System;
using Sticky.Utils;

namespace MazeRunner{
  public class HintCarousel : MonoBehaviour {
    private class HintElement {
      /// <summary>
      /// Length of one fade in seconds; a switch runs a fade-out and a fade-in of this length at
      /// the same time.
      /// </summary>
      public const float FADE_DURATION = 0.33f;
      private Color color;
      private LocalizedText text;

      public HintElement(UIElementPrefab displayElement, Hint hint, TextAnchor alignment) {
        var transformSetting = displayElement.Get<UIElementTransformSetting>();
        var data = new UIElementTransformSetting.Data();
        data.StretchMode = UIElementTransformSetting.Mode.FullyStretch;
        transformSetting.SetData(data);

        var alignSetting = displayElement.Get<UIElementTextAlignmentSetting>();
        alignSetting.SetData(alignment);

        text = displayElement.GetComponentInChildren<LocalizedText>(true);
        // The prefab's own text colour is kept as the fade-in target, because a fade-out leaves
        // the text clear.
        this.color = this.text.color;
        text.UpdateText(hint.Text);
      }

      public IEnumerator Fade(bool fadeIn, Action callback = null) {
        Color startColor = this.text.color;
        Color targetColor = fadeIn ? this.color : Color.clear;

        Timer t = new Timer(FADE_DURATION);
        while(t) {
          this.text.color = Color.Lerp(startColor, targetColor, t.progress);
          yield return null;
        }
        // Snaps to the exact target after the loop, so the final colour doesn't depend on the last
        // frame's progress value.
        this.text.color = targetColor;
        if(callback != null) {
          callback();
        }
      }

      public void Destroy() {
        GameObject.Destroy(text.gameObject);
      }
    }

    private const float CYCLE_DURATION = 5.0f;

    [SerializeField, UIElementID] private string hintElement;
    [SerializeField] private TextAnchor alignment = TextAnchor.MiddleCenter;

    private UIElementBuilderService builder;
    private HintLibrary library;

    private HintElement currentElement;
    private readonly List<HintElement> fadingElements = new List<HintElement>();
    private Timer displayTimer;

    protected void OnEnable() {
      IServiceLocator locator = ServiceLocator.Instance;
      this.builder = locator.Get<UIElementBuilderService>();
      this.library = locator.Get<HintLibrary>();
      this.DisplayNextElement();
    }

    protected void OnDisable() {
      foreach(HintElement element in this.fadingElements) {
        element.Destroy();
      }
      this.fadingElements.Clear();
    }

    protected void Update() {
      if(this.displayTimer.expired) {
        this.DisplayNextElement();
      }
    }

    public void DisplayNextElement() {
      if(this.currentElement != null) {
        // Destroy is passed as the fade-out callback, so the old text is removed only once it has
        // faded, overlapping the new one until then.
        HintElement previous = this.currentElement;
        this.fadingElements.Add(previous);
        this.StartCoroutine(previous.Fade(false, () => {
          this.fadingElements.Remove(previous);
          previous.Destroy();
        }));
      }

      this.currentElement = this.CreateNewHint();
      this.StartCoroutine(this.currentElement.Fade(true));

      // With CYCLE_DURATION 5 and FADE_DURATION 0.33 this is max(5, 0.66) = 5 seconds; the floor
      // keeps a cycle at least one fade-out plus one fade-in long.
      float fadeDuration = Mathf.Max(CYCLE_DURATION, HintElement.FADE_DURATION * 2);
      this.displayTimer = new Timer(fadeDuration);
    }

    private HintElement CreateNewHint() {
      UIElementPrefab displayElement = this.builder.Build(this.hintElement, this.transform);

      Hint hint = this.library.GetHint();

      return new HintElement(displayElement, hint, alignment);
    }
  }
}
