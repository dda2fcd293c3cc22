/*
 * Lets the player rename their leaderboard user. When editing ends, the text is trimmed, passed
 * through a ProfanityFilter and sent to the user service, whose result is only logged. With
 * showCurrentName set, the field is first filled with the current user's trimmed name. Everything
 * is skipped when no input field is assigned.
 */
using Sticky.Utils;
using Sticky.Utils.PELSARA;
using Sticky.Utils.Services;
using Sticky.Utils.Users;
using UnityEngine;
using UnityEngine.UI;

namespace MazeRunner
{
    public class LeaderboardRenameInputField : MonoBehaviour
    {
        [SerializeField] private InputField inputField;
        [SerializeField] private bool showCurrentName;

        private UserService userService;
        private ProfanityFilter profanity;
        protected void Awake()
        {
            if (inputField != null) {
                profanity = new ProfanityFilter();
                userService = ServiceLocator.Instance.Get<PELSARAUserService>();
                if (showCurrentName) {
                    userService.GetCurrentUser(OnGetUser, false);
                }
                // onEndEdit fires when the field loses focus or is submitted, so each finished
                // edit sends a rename request.
                inputField.onEndEdit.AddListener(OnInputFinished);
            }
        }

        protected void OnDestroy()
        {
            if (inputField != null) {
                inputField.onEndEdit.RemoveListener(OnInputFinished);
            }
        }

        private void OnGetUser(bool success, IUser user)
        {
            inputField.text = user.FullName.Trim();
        }

        private void OnInputFinished(string inputName)
        {
            inputName = inputName.Trim();
            inputName = profanity.FilterInput(inputName);
            userService.RenameCurrentUser(inputName, OnRenameFinished);
        }

        private void OnRenameFinished(bool success)
        {
            Debug.Log("[LeaderboardRenameInputField] Rename successful: " + success);
        }

    }
}
