// Stand-in for the app store's billing (Google Play billing, reached through Unity IAP): no payment can be made here.
// There is no store behind it: it reports itself connected, knows no prices, and answers every purchase, on the next
// frame, as not paid. Nothing here can make a purchase paid.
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
