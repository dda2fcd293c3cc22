/*
 * Offers a revive paid for in gems on the game-over screen. Start gives the pay button, a
 * WalletTransactionButton, the current revive transaction of ReviveTransactionService. A paid
 * transaction raises the cost of the next revive and, as the video revive does, resurrects the whole
 * party and sends CharacterSelected. A failed one (too few gems) leaves the runner dead and the
 * countdown running.
 */
using UnityEngine;

using Sticky.Utils;
using Sticky.Utils.Services;
using Store;

namespace MazeRunner
{
    public class PaidReviveButtonHandler : MonoBehaviour, ICommunicant
    {
        [SerializeField] private UIElement button;

        private IEventDispatcher communicationChannel;
        private ReviveTransactionService reviveTransactionService;

        public void RegisterCommunicationChannel(IEventDispatcher communicationChannel)
        {
            this.communicationChannel = communicationChannel;
        }

        protected void Start()
        {
            reviveTransactionService = ServiceLocator.Instance.Get<ReviveTransactionService>();

            WalletTransactionButton payButton = button.Get<WalletTransactionButton>();
            payButton.SetData(reviveTransactionService.GetTransaction());
            payButton.OnTransactionResult += OnTransactionResult;
        }

        private void OnTransactionResult(Inventory inventory, Transaction transaction, TransactionResult result)
        {
            if (result.HasErrors)
            {
                return;
            }

            reviveTransactionService.IncrementCost();
            foreach (Character character in ServiceLocator.Instance.Get<PartyService>())
            {
                character.Resurrect();
            }

            communicationChannel.Invoke<CharacterSelected>(new CharacterSelected());
        }
    }
}
