/*
 * Turns an ad reward result into a wallet transaction and a reward screen. On success with a
 * currency and a nonzero amount, HandleReward fires a repeatable "adreward" transaction and pushes
 * the amount onto rewardStack, so PeekReward can show it while the canvas layer is open. Closing
 * that layer pops the reward and invokes the callback. RegisterFlowLayerStack must run before any
 * successful HandleReward, and OnTransactionStarted fires both on entry and on close.
 */
using System;
using System.Collections.Generic;
using Sticky.Utils;
using Sticky.Utils.Flow;
using Sticky.Utils.Services;
using Store;

namespace Ads
{
    public class RewardHandler : BasicRunnableService, IRewardHandler, ILayerStackInteractor
    {
        public event Action OnTransactionStarted = () => { };

        private ResourceHandle<FlowCanvas> canvas;
        private FlowLayerStack flowLayerStack;
        private Wallet wallet;

        /// <summary>
        /// Holds the rewards shown by open reward layers. FireTransaction pushes each one and its
        /// layer's close pops it, so the top is always the newest.
        /// </summary>
        private Stack<CommodityQuantity> rewardStack = new Stack<CommodityQuantity>();

        public RewardHandler(ResourceHandle<FlowCanvas> canvas, Wallet wallet)
        {
            this.canvas = canvas;
            this.wallet = wallet;
        }

        public CommodityQuantity PeekReward()
        {
            return rewardStack.Peek();
        }

        public void RegisterFlowLayerStack(FlowLayerStack flowLayerStack)
        {
            this.flowLayerStack = flowLayerStack;
        }

        public void HandleReward(RewardCallback callback, bool success, string currency, int amount)
        {
            OnTransactionStarted();

            if (success)
            {
                // A success that carries neither a currency nor an amount is reported as a
                // failure, and no layer is shown.
                if (currency == null && amount == 0)
                {
                    success = false;
                    if (callback != null) { callback(success, currency, amount); }
                    return;
                }

                // A layer still opens when only one of the two is set, for example a currency with
                // amount 0. In that case no transaction fires and nothing is popped on close.
                bool rewardPushed = currency != null && amount != 0;
                if (rewardPushed)
                {
                    FireTransaction(currency, amount);
                }

                canvas.Load();
                FlowLayer layer = flowLayerStack.PushLayer(canvas.Value);
                layer.FlowLayerClosed += obj =>
                    {
                        if (rewardPushed) { rewardStack.Pop(); }
                        OnTransactionStarted();
                        if (callback != null) { callback(success, currency, amount); }
                    };
            }
            else
            {
                if (callback != null) { callback(success, currency, amount); }
            }
        }

        private void FireTransaction(string currency, int amount)
        {
            string transactionName = "adreward";

            Transaction t = new Transaction(transactionName);
            t.AddTags(Tags.AnalyseTag);

            Tier tier = new Tier();
            tier.SetRepeatable(true);
            
            CommodityQuantity cq = new CommodityQuantity(new CommodityType(currency), amount);
            rewardStack.Push(cq);
            tier.AddBenefit(cq);

            t.AddTier(tier);
            wallet.AttemptPerform(t, (inventory, transaction, transactionResult) => { }, true);
        }
    }
}
