/*
 * Base for camp menu buttons: subclasses provide the click handler and a new-item count, and
 * receive an event dispatcher through RegisterCommunicationChannel. The handler is attached to the
 * button while the component is enabled and detached when it is disabled, so re-enabling never
 * adds it twice.
 */
using System;
using Sticky.Utils;
using Sticky.Utils.Localization;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner {
  public abstract class CampMenuDisplay : MonoBehaviour, ICommunicant {
    protected IEventDispatcher events { get; private set; }

    public Transform Locator { get; set; }

    [SerializeField] private RectTransform root;
    [SerializeField] private Button button;
    [SerializeField] private Sprite sprite;
    [SerializeField] private LocalizedText label;
    [SerializeField] private ItemCounter itemCounter;

    private Transform locator;

    public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
      this.events = communicationChannel;
    }

    protected abstract int newItemCount { get; }

    protected abstract void HandleClickEvent();

    protected void Awake() {

    }

    protected void OnEnable() {
      this.button.onClick.AddListener(this.HandleClickEvent);
    }

    protected void OnDisable() {
      this.button.onClick.RemoveListener(this.HandleClickEvent);
    }

    [Serializable]
    private class ItemCounter {
      public int Count { get; private set; }

      [SerializeField] private GameObject root;
      [SerializeField] private LocalizedText label;
      private UnlocalizedStringItem stringItem = new UnlocalizedStringItem(string.Empty, StringItem.Effect.NoEffect);

      public void SetCount(int count) {
        // Count starts at 0, so a first call with 0 changes nothing and leaves the badge as the
        // scene set it.
        if(this.Count != count) {
          this.Count = count;

          // "N0" adds group separators and no decimals, so 12345 becomes "12,345" under an English
          // culture.
          this.stringItem.text = count.ToString("N0");
          this.label.UpdateText(this.stringItem);

          // The badge shows only for a positive count.
          this.root.SetActive(this.Count > 0);
        }
      }
    }
  }
}
