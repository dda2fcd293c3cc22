/*
 * Runs a radial countdown on screen. Awake reads reviveTime from GameSettings.json (default 3) and
 * starts a coroutine that, every frame, writes the timer's progress to the fill image, the rounded
 * remaining seconds to the text, and a sprite chosen by remaining seconds. Once the timer has
 * expired while interactive, it raises OnTimerExpired and, unless DisarmTimer was called, keeps
 * asking the game-over service each frame until the service returns false. Pausing or losing focus
 * swaps in an infinite-length timer, and resuming restarts the full countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Sticky.Utils.Config;
using Localization = Sticky.Utils.Localization;

public class CountDownRadialTimer : MonoBehaviour, IInteractive, ICommunicant {

  [SerializeField] UnityEngine.UI.Image progressBarFill;
  [SerializeField] UnityEngine.UI.Image progressBarBackground;
  [SerializeField] UnityEngine.UI.Image spriteCounter;
  [SerializeField] UnityEngine.Sprite[] iconImages;
  [SerializeField] LocalizedText counterText;
  [SerializeField, TypeDropdown(typeof(FlowEvent))]
  private SerializedType eventOnCountDownComplete;

  private GalvaVik.GameOverResolutionService resolutionService;

  private Timer countDownTimer;
  private IEventDispatcher communicationChannel;
  private float reviveTime;
  private bool isTicking;
  private bool iCanDoGameOver = true;

  public bool IsInteractive { get; private set; }

  public event Action OnTimerExpired = () => { };

  public void RegisterCommunicationChannel(IEventDispatcher communicationChannel) {
    this.communicationChannel = communicationChannel;
  }

  protected void Awake() {
    resolutionService = ServiceLocator.Instance.Get<GalvaVik.GameOverResolutionService>();

    ConfigDataManager configDataManager = ServiceLocator.Instance.Get<ConfigDataManager>();
    var gamesettings = configDataManager.GetHashtableForFileName("GameSettings.json");

    reviveTime = gamesettings.GetInt("reviveTime", 3);

    ResetAndRun();
  }

  public void ResetAndRun() {
    countDownTimer = new Timer(reviveTime , true);

    // The coroutine is started by name, so it can be stopped by name here; stopping first keeps
    // only one animation loop running.
    if (isTicking) {
      StopCoroutine("AnimateRadialTimer");
      isTicking = false;
    }

    iCanDoGameOver = true;
    StartCoroutine("AnimateRadialTimer");
  }

  public void EnableInteraction() {
    if (!IsInteractive) {
      IsInteractive = true;
      // Becoming interactive restarts the countdown from full, so expiry is measured from that
      // moment.
      countDownTimer = new Timer(reviveTime, true);
    }
  }

  public void DisableInteraction() {
    if (IsInteractive) {
      IsInteractive = false;
    }
  }
  public void DisarmTimer() {
    iCanDoGameOver = false;
  }
  public void PrintTime() {
    Debug.Log("REMAINING TIME: " + countDownTimer.remaining);
  }

  protected void OnApplicationPause(bool b) {
    if (b) {
      countDownTimer = new Timer(float.PositiveInfinity, false);
    }
    else {
      countDownTimer = new Timer(reviveTime, true);
    }
  }

  protected void OnApplicationFocus(bool b) {
    if (!b) {
      countDownTimer = new Timer(float.PositiveInfinity, false);
    }
    else {
      countDownTimer = new Timer(reviveTime, true);
    }
  }

  private IEnumerator AnimateRadialTimer() {
    isTicking = true;
    while (true) {
      progressBarFill.fillAmount = countDownTimer.progress;

      if (counterText) {
        Localization.UnlocalizedStringItem counter = new Localization.UnlocalizedStringItem(countDownTimer.remaining.ToString("0"), StringItem.Effect.NoEffect);
        counterText.UpdateText(counter);
      }
      if (spriteCounter) {
        // Example: 2.4 seconds left gives ceil 3 minus 1, index 2; at 0 seconds the index is -1
        // and is skipped, so the last sprite shown stays.
        int count = Mathf.CeilToInt(countDownTimer.remaining) - 1;
        if (count >= 0 && count < iconImages.Length) {
          spriteCounter.sprite = iconImages[count];
        }
      }

      // Expiry while not interactive fires nothing; if the timer stays expired and interactive,
      // the event fires again on later passes.
      if (countDownTimer.expired && IsInteractive) {
        OnTimerExpired();
      }
      else {
        yield return null;
        continue;
      }
     // Waits one frame per true answer; the loop ends when the service returns false or
     // interaction is disabled.
     if(iCanDoGameOver) while (IsInteractive && resolutionService.RequestGameOver(communicationChannel, eventOnCountDownComplete)) {
          yield return null;
      }
      yield return null;
    }
  }
}
