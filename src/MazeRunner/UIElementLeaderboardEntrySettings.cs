/*
 * Fills one leaderboard row from an entry: rank, player name, score and picture. It then
 * highlights the row when it belongs to the cached current user. A null entry hides the row but
 * still resets the highlight.
 */
using Sticky.GameServices;
using Sticky.Utils;
using Sticky.Utils.Localization;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
	public class UIElementLeaderboardEntrySettings : MonoBehaviour , IUIElementSetting , IUIElementSetting<LeaderboardEntry>
	{
		[SerializeField]
		private LocalizedText rank;
		[SerializeField]
		private LocalizedText player;
		[SerializeField]
		private LocalizedText score;
		[SerializeField]
		private RawImage profilePicture;
		
		[SerializeField]
		private Color regularColor;
		[SerializeField]
		private Color highlightColor;
		[SerializeField]
		private GameObject highlightBackground;
		
		[SerializeField]
		private string id = "leaderboardEntry";
		
		public string Id { get { return id; } }
		public LeaderboardEntry Data { get; private set; }
		
		
		public void SetData(LeaderboardEntry data)
		{
			Data = data;
			
			gameObject.SetActive(data != null);
			
			if (data != null)
			{
				SetRank(data);
				player.UpdateText(data.User.DisplayName);
				// N0 groups digits by the current culture with no decimals, e.g. 12345 becomes
				// "12,345" under an English culture.
				score.UpdateText(new UnlocalizedStringItem(data.Score.ToString("N0"), StringItem.Effect.ForcedUpper));
				
				profilePicture.texture = data.User.picture;
			}
			
			// Highlighting needs a cached current user whose ID equals the entry's user id; with
			// no cached user there is none.
			var user = ServiceLocator.Instance.Get<PELSARAUserService>().GetCachedCurrentUser();
			var highlight = user != null && data != null && user.ID == data.User.id;
			
			SetHightlight(highlight);
		}
		
		
		/// <summary>
		/// Toggles the highlight background and gives rank, player and score one shared color.
		/// </summary>
		private void SetHightlight(bool active)
		{
			highlightBackground.SetActive(active);

			var color = active ? highlightColor : regularColor;
			rank.color = color;
            player.color = color;
            score.color = color;
		}
		
		private void SetRank(LeaderboardEntry data)
		{
			var rankNumber = data.Rank.ToString("N0");
			// Ranks below 10 get a leading zero: rank 7 shows "07", rank 12 shows "12".
			if (data.Rank < 10) rankNumber = "0" + rankNumber;
			
			rank.UpdateText(new UnlocalizedStringItem(rankNumber, StringItem.Effect.ForcedUpper));
		}
	}
}
