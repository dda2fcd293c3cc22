/*
 * Tracks whether a play-time budget is used up, measured either by real time since startup in this
 * session or by a total kept in PlayerPrefs across sessions; a timer converts to true while it has
 * not expired.
 */
using UnityEngine;

namespace MazeRunner
{
  public class PlayTimer
  {
    private const string PLAYER_PREFS_KEY = "PlayTimerTotalPlayTime";

    public readonly float Duration;
    public readonly bool SessionOnly;

    public PlayTimer( float duration, bool sessionOnly = false )
    {
      Duration = duration;
      SessionOnly = sessionOnly;
    }

    private static float previousSessionTime = -1f;

    public static float TotalPlayTime
    {
      get
      {
        if( previousSessionTime < 0f )
        {
          // The stored total is read once per session, and negative stored values are clamped to
          // zero.
          previousSessionTime = Mathf.Max( 0f, PlayerPrefs.GetFloat( PLAYER_PREFS_KEY, 0f ) );
        }
        var totalTime = previousSessionTime + SessionPlayTime;
        // Each read also saves the running total back.
        PlayerPrefs.SetFloat( PLAYER_PREFS_KEY, totalTime );
        return totalTime;
      }
    }

    public static float SessionPlayTime
    {
      get { return Time.realtimeSinceStartup; }
    }

    public bool Expired
    {
      get
      {
        var currentPlayTime = SessionOnly ? SessionPlayTime : TotalPlayTime;
        return currentPlayTime >= Duration;
      }
    }

    public static implicit operator bool( PlayTimer timer )
    {
      return false == timer.Expired;
    }
  }
}
