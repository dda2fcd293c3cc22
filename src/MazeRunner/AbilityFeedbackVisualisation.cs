/*
 * Each frame, shows the ability UI element only while some active boost is an outfit ability whose
 * HasAbility is true. When the first such boost differs from the one already shown, it is bound to
 * the element's setting.
 */
using Boosts;
using Player;
using SLinq;
using Sticky.Utils.Services;
using UnityEngine;

namespace MazeRunner
{
	public class AbilityFeedbackVisualisation : MonoBehaviour
	{
		[SerializeField] UIElement visualisationElement;

		BoostControllerService controller;
		AbilityFeedbackSetting feedbackSetting;

		protected void Awake()
		{
			var sl = ServiceLocator.Instance;
			this.controller = sl.Get<BoostControllerService>();
			this.feedbackSetting = visualisationElement.Get<AbilityFeedbackSetting>();
		}

		protected void Update()
		{
			OutfitAbilityBoost ability = controller.ActiveBoosts.Where(ab => ab is OutfitAbilityBoost && (((OutfitAbilityBoost)ab).HasAbility)).FirstOrDefault() as OutfitAbilityBoost;
			
			visualisationElement.gameObject.SetActive(ability != null);

			if (ability != null && feedbackSetting.CurrentAbility != ability)
			{
				feedbackSetting.SetAbility(ability);
			}
		}
	}
}
