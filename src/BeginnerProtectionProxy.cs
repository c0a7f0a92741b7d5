/*
 * Decides from the player's beginner-protection flags whether to open the beginner protection
 * dialog and whether to announce a protection-extension button. Both paths first find the payout
 * marked as extending protection, looking in the payout list and then the invisible products. They
 * then match it to a store product and cache its formatted price. The callback runs only if every
 * lookup succeeds; otherwise nothing is shown. The state records the case: 2 when attacked after
 * protection, 0 when the button shows, 1 otherwise.
 */
using System;
using UnityEngine;
using PureMVC.Patterns;
using static PayoutVo;

public class BeginnerProtectionProxy : Proxy
{
    public new const string NAME = "beginnerproxy";
    
    private string _price;
    private bool _isPayOutReady;
	private int _state;

    public BeginnerProtectionProxy() : base(NAME)
    {

    }

    public void CheckBeginnerProtection()
    {
        // Reset first, so a failed lookup leaves the proxy not ready.
        _isPayOutReady = false;

        bool shouldGetHittedStatus = PlayerProxy.Instance.PlayerVO.be_attacked_after_beginner_protection;
        bool hasShieldButton = PlayerProxy.Instance.PlayerVO.beginner_protection_extension;
        
        if(shouldGetHittedStatus)
        {
            // The attacked case takes precedence over the extension flag.
            _state = 2;
            CheckPayoutListReay(ShowDialog);
        }
        else if(hasShieldButton)
        {
            CheckPayoutListReay(
			delegate
			{
				// This runs only after readiness is set, so the flag and the "safety" boost
				// decide; state becomes 0 or 1 before the dialog opens.
				if(ShowChromeButton())
				{
					SendNotification("show_fe_beginner");
				}
				ShowDialog();
			});
        }
    }

    public void ShowDialog()
    {
        DialogsProxy dialogsProxy = Facade.RetrieveProxy("dialogs") as DialogsProxy;
        dialogsProxy.OpenDialog("beginner_protection_dialog", null, false);
    }
	
	public bool ShowChromeButton()
	{
		bool hasShieldButton = PlayerProxy.Instance.PlayerVO.beginner_protection_extension;
		if(_isPayOutReady && hasShieldButton && PlayerProxy.Instance.PlayerVO.boosts.ContainsKey("safety"))
		{
			_state = 0;
			return true;
		}
		
		_state = 1;
		return false;
	}
	
	public int state
	{
		get{return _state;}
	}

    void CheckPayoutListReay(Action callBack)
    {
        // With no store products loaded, the callback never runs.
        if(ApplicationVO.allProducts != null && ApplicationVO.allProducts.Count > 0)
        {
            Payout payout = ApplicationVO.payoutList.Find(p => p.extendprotection == "1");
            if(payout == null)
            payout = ApplicationVO.invisible_products.Find(p => p.extendprotection == "1");
            
            if(payout != null)
            {
                StoreKitProduct sKitProduct = ApplicationVO.allProducts.Find(p => p.productIdentifier == payout.itunes_productid);
                
                if(sKitProduct != null)
                {
                    _price = sKitProduct.formattedPrice;
                    _isPayOutReady = true;
                    
                    callBack();
                }
            }
        }
    }
	
	public void Purchase()
	{
		Payout payout = ApplicationVO.payoutList.Find(p => p.extendprotection == "1");
		if(payout == null)
		payout = ApplicationVO.invisible_products.Find(p => p.extendprotection == "1");

		// Uses the same lookup order as the readiness check.
		StoreKitManager.AddPayment(payout);
	}

    public bool IsPayOutReady
    {
        get
        {
            return _isPayOutReady;
        }
    }

    /// <summary>
    /// Stays null until a lookup succeeds.
    /// </summary>
    public string Price
    {
        get
        {
            return _price;
        }
    }
}
