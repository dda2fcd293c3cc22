/*
 * Fills one objective row from an Objective: shows the claim button only when the objective is
 * completed, builds a localized description whose placeholders come from the total and the custom
 * save data, and writes the reward amount, icon and progress into whichever fields exist. Awake
 * fetches the three description libraries from the service locator, so SetObjective, or SetData
 * which forwards to it, needs Awake to have run first. Each UI reference is tested before use, so
 * a prefab can leave any of them unassigned.
 */
using System.Linq;
using MazeRunner;
using UnityEngine;
using Objectives;
using Sticky.Utils;
using Store;
using Sticky.Utils.Services;
using Sticky.Utils.Localization;

namespace Objectives
{
    public class ObjectiveComponent : MonoBehaviour, IUIElementSetting, IUIElementSetting<Objective>
    {
        [SerializeField]
        private UnityEngine.UI.Button claimButton;

        [SerializeField]
        private LocalizedText buttonRewardNumber;

        [SerializeField]
        private UnityEngine.UI.Image buttonRewardIcon;

        [SerializeField]
        private LocalizedText title;

        [SerializeField]
        private LocalizedText description;


        [SerializeField]
        private LocalizedText rewardNumber;

        [SerializeField]
        private UnityEngine.UI.Image rewardIcon;

        [SerializeField]
        private ProgressBar progressBar;

        [SerializeField]
        private LocalizedText claimedRewardAmount;

        [SerializeField]
        private UnityEngine.UI.Image claimedRewardIcon;


        [SerializeField]
        private bool canClaim;


        private Objective objective;

        ObjectiveDescriptionLibrary descriptionLibrary;
        ObjectiveParameterDescriptionLibrary obstacleLibrary;
        CommodityDescriptionLibrary commodityLibrary;

        public void SetData(Objective data)
        {
            SetObjective(data);
        }

        public string Id
        {
            get
            {
                return "objectiveSetting";
            }
        }

        private void Awake()
        {
            descriptionLibrary = ServiceLocator.Instance.Get<ObjectiveDescriptionLibrary>();
            obstacleLibrary = ServiceLocator.Instance.Get<ObjectiveParameterDescriptionLibrary>();
            commodityLibrary = ServiceLocator.Instance.Get<CommodityDescriptionLibrary>();
        }

        public void SetObjective(Objective objective)
        {
            this.objective = objective;

         
            // Unity's bool conversion treats an unassigned or destroyed component as false.
            if (claimButton)
            {
                var completedState = claimButton.gameObject;
                if (this.objective.Completed)
                {
                    completedState.SetActive(true);
                }
                else
                {
                    completedState.SetActive(false);
                }
            }


            // The total is formatted with group separators in the current culture, e.g. 12500
            // becomes "12,500" in English, and is passed unlocalized as the "value" parameter.
            var total = new UnlocalizedStringItem(objective.TotalValue.ToString("n0"));
            var desc = descriptionLibrary.GetObjectiveDescription(objective);

            desc.SetParameter("value", total);

            // The obstacle parameter is set only when the stored string exactly matches a
            // DetectableObstacle.Type name; an empty or unknown string leaves it unset and also
            // keeps Enum.Parse from being reached with a value it would reject.
            string obstacleString = objective.SaveData.Custom.GetString("obstacle", string.Empty);
            if (System.Enum.GetNames(typeof(DetectableObstacle.Type)).Contains(obstacleString))
            {
                var obstacleValue = (DetectableObstacle.Type)System.Enum.Parse(typeof(DetectableObstacle.Type), obstacleString);
                var obstacleDesc = obstacleLibrary.GetObstacleDescription(obstacleValue);
                if(obstacleDesc != null)
                    desc.SetParameter("obstacle", obstacleDesc);
            }

            // The outfit, ability, character and part keys are each read as a commodity id whose
            // display name fills the placeholder of the same name; a missing key leaves that
            // placeholder untouched.
            obstacleString = objective.SaveData.Custom.GetString("outfit", string.Empty);
            if (obstacleString != string.Empty)
            {
                var outfitDesc = commodityLibrary.GetCommodityName( new CommodityType(obstacleString));
                desc.SetParameter("outfit", outfitDesc);
            }

            obstacleString = objective.SaveData.Custom.GetString("ability", string.Empty);
            Debug.Log("ability: " + obstacleString);
            if (obstacleString != string.Empty)
            {
                var abilityDesc = commodityLibrary.GetCommodityName(new CommodityType(obstacleString));
                desc.SetParameter("ability", abilityDesc);
            }

            obstacleString = objective.SaveData.Custom.GetString("character", string.Empty);
            if (obstacleString != string.Empty)
            {
                var characterDesc = commodityLibrary.GetCommodityName(new CommodityType(obstacleString));
                desc.SetParameter("character", characterDesc);
            }

            obstacleString = objective.SaveData.Custom.GetString("part", string.Empty);
            if (obstacleString != string.Empty)
            {
                var partDesc = commodityLibrary.GetCommodityName(new CommodityType(obstacleString));
                desc.SetParameter("part", partDesc);
            }

            

            if (title)
            {
            }

            if (description)
            {
                description.UpdateText(desc);
            }

            // One formatted string, e.g. "+1,000" for a quantity of 1000, is shared by all three
            // reward text fields.
            CommodityQuantity commodity = objective.SaveData.Reward;

            var newInt = new UnlocalizedStringItem("+" + commodity.Quantity.ToString("n0"));
            if (rewardNumber)
            {
                rewardNumber.UpdateText(newInt);
            }
            if (buttonRewardNumber)
            {
                buttonRewardNumber.UpdateText(newInt);
            }
            if (claimedRewardAmount)
            {
                claimedRewardAmount.UpdateText(newInt);
            }

            // All three icons show the same sprite for the reward's commodity type, looked up
            // through the service locator on each call.
            if (buttonRewardIcon)
            {
                buttonRewardIcon.sprite = ServiceLocator.Instance.Get<CommoditySpriteLibrary>().GetSprite(commodity.Type, string.Empty);
            }

            if (rewardIcon)
            {
                rewardIcon.sprite = ServiceLocator.Instance.Get<CommoditySpriteLibrary>().GetSprite(commodity.Type, string.Empty);
            }

            if (claimedRewardIcon)
            {
                claimedRewardIcon.sprite = ServiceLocator.Instance.Get<CommoditySpriteLibrary>().GetSprite(commodity.Type, string.Empty);
            }

            if (progressBar)
            {
                // Progress is copied once here; nothing in this class updates the bar afterwards.
                progressBar.Progress = objective.Progress;
            }
        }
    }
}
