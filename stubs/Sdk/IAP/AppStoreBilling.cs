// Stand-in for the app store's billing (Google Play billing, reached through Unity IAP): no payment can be made here.
// It connects to no store, knows no prices, and answers every purchase, on the next frame, as not paid.
using System;

public class AppStoreBilling
{
    public virtual void Connect(string[] productIds, Action<bool> connected)
    {
        SdkCallbacks.Send(() => connected(true));
    }

    public virtual string GetLocalizedPrice(string productId)
    {
        return string.Empty;
    }

    public virtual void Purchase(string productId, Action<bool, string> answer)
    {
        SdkCallbacks.Send(() => answer(false, null));
    }
}
