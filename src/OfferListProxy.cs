/*
 * Registers a PureMVC proxy under a fixed name. UpdateOfferList has no body and
 * GetDisplayChromeOffer returns null.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;

public class OfferListProxy : Proxy {
    public const string NAME = "OfferListProxy";

    public OfferListProxy() : base(NAME) {
    }

    public void UpdateOfferList()
    {

    }

    public PromotionVO GetDisplayChromeOffer()
    {
        return null;
    }
}
