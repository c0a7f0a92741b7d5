/*
 * Shows the alliance daily sign-in panel: a grid of sign-in reward items, a three-stage progress
 * bar with three chests, and a sign-in button that is disabled once the player has signed in on
 * the current server day. Assigning SignInStateData rebuilds the reward grid and, when the proxy's
 * sign_in rewards exist, refreshes the button and progress from
 * AllianceSignInProxy.Instance.signInfoVO. The stage thresholds are filled into rewardLevel in
 * Awake and SetSignInInfo indexes them, so Awake must run before the data is assigned. Signing in
 * and claiming a chest go through proxy requests whose callbacks add the returned items to the
 * player, broadcast ITEM_UPDATED and redraw the same views.
 */
using System;   
using System.Collections.Generic;
using PrivetorUtilities;
using PureMVC.Patterns;
using UnityEngine;

public class AllianceSignInDialog : DialogContent
{
		public UIGrid grid;
	    public QuestRewardItem rewardItem;
        public WorldBossChestTip chestTipOne;
        public WorldBossChestTip chestTipTwo;
        public WorldBossChestTip chestTipThree;
        public UISprite foreSprite1;
        public UISprite foreSprite2;
        public UISprite foreSprite3;
        public UIImageButton signInBtn;
        public UILabel level1Label;
        public UILabel level2Label;
        public UILabel level3Label;
        public UIDraggablePanel dragDesPanel;
        public UIDraggablePanel dragItemPanel;
        /// <summary>
        /// Threshold counts as strings, taken from the keys of sign_count in the dictionary's
        /// enumeration order. Indices 0 to 2 are read as the first, second and third stage, so at
        /// least three integer keys in ascending order are expected. The list stays null if
        /// sign_count is null.
        /// </summary>
        public List<string> rewardLevel;


		public UILabel signInLabel;
		/// <summary>
		/// Only one of currentNum1 to currentNum3 is visible at a time: the one over the stage the
		/// counter currently falls in.
		/// </summary>
		public UILabel currentNum1;
		public UILabel currentNum2;
		public UILabel currentNum3;
		
        private SignInInfoRes signInStateVO;

        /// <summary>
        /// Setting this rebuilds the whole panel through SetSignInInfo. The getter only returns the
        /// stored value, and the redraw reads the proxy's signInfoVO rather than this value.
        /// </summary>
        public SignInInfoRes SignInStateData
        {
            get { return signInStateVO; }
            set { signInStateVO = value; SetSignInInfo(); }
        }

        public override void Awake()
        {
            base.Awake();
            // The collider is 700 units tall with its center at -350, so it spans from the
            // dialog's top edge downward. -height / 2 is integer division and gives exactly -350.
            var height = 700;
            var boxCollider = this.collider as BoxCollider;
            var size = boxCollider.size;
            size.y = height;
            boxCollider.size = size;

            var center = boxCollider.center;
            center.y = -height / 2;
            boxCollider.center = center;

            // The popup recalculates its size after the collider change. This is skipped when the
            // content is not yet attached to a dialog.
            if (Dialog != null)
            {
                (Dialog as PopupDialog).UpdateSize();
            }
            if(AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
            {
                rewardLevel = new List<string>(AllianceSignInProxy.Instance.allianceSignInVO.sign_count.Keys);
            }
			
			// The button starts with the sign-in text. Only UpdateSignInButtonState switches it to
			// the signed text, and nothing switches it back.
			signInLabel.text = DI18n.T ( "alliancesignin.signin.button" );

        }

		/// <summary>
		/// Shows the counter over the given stage and hides the other two. A step outside 1 to 3
		/// changes nothing.
		/// </summary>
		private void SetCurrentSigninNum(int step, int signinCount){
			switch(step){
				case 1:
				currentNum1.gameObject.SetActive (true);
				currentNum1.text = signinCount.ToString ();
				currentNum2.gameObject.SetActive (false);
				currentNum3.gameObject.SetActive (false);
				break;

				case 2:
				currentNum2.gameObject.SetActive (true);
				currentNum2.text = signinCount.ToString ();
				currentNum1.gameObject.SetActive (false);
				currentNum3.gameObject.SetActive (false);
				break;

				case 3:
				currentNum3.gameObject.SetActive (true);
				currentNum3.text = signinCount.ToString ();
				currentNum1.gameObject.SetActive (false);
				currentNum2.gameObject.SetActive (false);
				break;
			}
		}
		
        /// <summary>
        /// Splits the counter across three bars. Each bar fills with the counter's share of its own
        /// stage, from the previous threshold to its own, and earlier bars are shown full. For
        /// thresholds 5, 10 and 20: a counter of 3 gives 3 / 5 = 0.6 on bar one; 7 gives bar one
        /// full and (7 - 5) / (10 - 5) = 0.4 on bar two; 15 gives (15 - 10) / (20 - 10) = 0.5 on
        /// bar three.
        /// </summary>
        public void UpdateSignInBoxReward(SignInInfoRes signInStateVO)
        {
            if (signInStateVO.alliance_sign_in_counter <= int.Parse(rewardLevel[0]))
            {
                // The cast to float keeps the division from truncating. Integer division would
                // give 0 until the threshold is reached.
                foreSprite1.fillAmount = (float)(signInStateVO.alliance_sign_in_counter) / (int.Parse(rewardLevel[0]));
                foreSprite2.fillAmount = 0;
                foreSprite3.fillAmount = 0;
			SetCurrentSigninNum (1, signInStateVO.alliance_sign_in_counter);
            }
            else if (signInStateVO.alliance_sign_in_counter <= int.Parse(rewardLevel[1]) && signInStateVO.alliance_sign_in_counter > int.Parse(rewardLevel[0]))
            {
                foreSprite1.fillAmount = 1;
                Debuger.Log(int.Parse(rewardLevel[1]) - int.Parse(rewardLevel[0]));
                Debuger.Log(signInStateVO.alliance_sign_in_counter - int.Parse(rewardLevel[0]));
                foreSprite2.fillAmount = (float)(signInStateVO.alliance_sign_in_counter - float.Parse(rewardLevel[0])) / (float.Parse(rewardLevel[1]) - float.Parse(rewardLevel[0]));
                foreSprite3.fillAmount = 0;
			SetCurrentSigninNum (2, signInStateVO.alliance_sign_in_counter);
            }
            else
            {
                foreSprite1.fillAmount = 1;
                foreSprite2.fillAmount = 1;
                // Any counter above the second threshold lands here, including one beyond the
                // third, where this ratio exceeds 1.
                foreSprite3.fillAmount = (signInStateVO.alliance_sign_in_counter - float.Parse(rewardLevel[1])) / (float.Parse(rewardLevel[2]) - float.Parse(rewardLevel[1]));
			SetCurrentSigninNum (3, signInStateVO.alliance_sign_in_counter);
            }

            // Chest reachability uses strict comparisons, unlike the bars above, so a counter
            // equal to a threshold already marks that chest as reached. With thresholds 5, 10 and
            // 20, a counter of 5 fills bar one exactly and makes chest one reachable. The second
            // argument is the chest's bit in alliance_sign_in_step (1, 2 and 4). When that bit is
            // set, the click handlers send no claim and only open the reward list.
            if(signInStateVO.alliance_sign_in_counter < int.Parse(rewardLevel[0]))
            {
                chestTipOne.SetState(1, (signInStateVO.alliance_sign_in_step & 1) == 1, false);
                chestTipTwo.SetState(2, (signInStateVO.alliance_sign_in_step & 2) == 2, false);
                chestTipThree.SetState(3, (signInStateVO.alliance_sign_in_step & 4) == 4, false);
            }
            else if (signInStateVO.alliance_sign_in_counter < int.Parse(rewardLevel[1]))
            {
                chestTipOne.SetState(1, (signInStateVO.alliance_sign_in_step & 1) == 1, true);
                chestTipTwo.SetState(2, (signInStateVO.alliance_sign_in_step & 2) == 2, false);
                chestTipThree.SetState(3, (signInStateVO.alliance_sign_in_step & 4) == 4, false);
            }
            else if (signInStateVO.alliance_sign_in_counter < int.Parse(rewardLevel[2]))
            {
                chestTipOne.SetState(1, (signInStateVO.alliance_sign_in_step & 1) == 1, true);
                chestTipTwo.SetState(2, (signInStateVO.alliance_sign_in_step & 2) == 2, true);
                chestTipThree.SetState(3, (signInStateVO.alliance_sign_in_step & 4) == 4, false);
            }
            else
            {
                chestTipOne.SetState(1, (signInStateVO.alliance_sign_in_step & 1) == 1, true);
                chestTipTwo.SetState(2, (signInStateVO.alliance_sign_in_step & 2) == 2, true);
                chestTipThree.SetState(3, (signInStateVO.alliance_sign_in_step & 4) == 4, true);
            }

        }

        /// <summary>
        /// Compares the calendar date of the current server time with that of the last sign-in. On
        /// the same year, month and day the button is disabled and relabelled. On a later day it is
        /// only re-enabled, and the label keeps whatever text it already has.
        /// </summary>
        public void UpdateSignInButtonState()
        {
            DateTime now = Utils.FromUnixTime(ApplicationVO.CurrentServerTime);
            DateTime signTime =
            Utils.FromUnixTime((int)AllianceSignInProxy.Instance.signInfoVO.sign_in_at);
            signInBtn.isEnabled = !(now.Year == signTime.Year && now.Month == signTime.Month && now.Day == signTime.Day);
            if (now.Year == signTime.Year && now.Month == signTime.Month && now.Day == signTime.Day)
            {
                signInLabel.text = DI18n.T("alliancesignin.signed.button");
            }
        }
        /// <summary>
        /// Clears the reward grid and rebuilds it from the proxy's sign_in dictionary, one
        /// instantiated rewardItem per entry, keyed by item name and showing the quantity. The
        /// threshold labels are written first, so rewardLevel must already hold three entries. When
        /// sign_in is null the grid is left empty and the button and progress are not refreshed.
        /// </summary>
        private void SetSignInInfo()
        {
            foreach (Transform tra in grid.transform)
            {
                UnityEngine.Object.Destroy(tra.gameObject);
            }

            level1Label.text = rewardLevel[0];
            level2Label.text = rewardLevel[1];
            level3Label.text = rewardLevel[2];

            if (AllianceSignInProxy.Instance.allianceSignInVO.sign_in != null)
            {
                foreach (var reward in AllianceSignInProxy.Instance.allianceSignInVO.sign_in)
                {
                    var item = UnityEngine.Object.Instantiate(rewardItem) as QuestRewardItem;
                    // Title and icon both come from the items manifest entry found by the reward
                    // key.
                    item.TitleLabel.text = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(reward.Key).title;
                    item.Icon.spriteName = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(reward.Key).icon;
                    item.TitleLabel.transform.localScale = new Vector3(20,20,1);
                    item.QuantityLabel.text = "X " + reward.Value.ToString();
                    // Parenting first and then resetting scale and position makes these local
                    // values relative to the grid. Every item starts at the grid origin until
                    // Reposition lays the items out.
                    item.transform.parent = grid.transform;
                    item.transform.localScale = UnityEngine.Vector3.one;
                    item.transform.localPosition = new Vector3(0, 0, -2);
                }

                grid.repositionNow = true;
                grid.Reposition();
				
                UpdateSignInButtonState();
                UpdateSignInBoxReward(AllianceSignInProxy.Instance.signInfoVO);
				// The drag bounds are released 0.1 seconds later through UpdatePositionBounds, not
				// within this call.
				Invoke("UpdatePositionBounds", 0.1f);
            }
        }

		/// <summary>
		/// Turns off custom bounds on the description panel. A missing panel reference is skipped.
		/// </summary>
		private void UpdatePositionBounds()
		{
			if(dragDesPanel != null)
			{
				dragDesPanel.customizeBounds = false;
			}
		}
		
        /// <summary>
        /// Chest one: if bit 1 of alliance_sign_in_step is clear, asks the proxy to claim the
        /// reward for the first threshold, passing that threshold as an integer. In the callback
        /// the reward list opens. Only if the counter has reached the threshold are the returned
        /// items added to the player, the toast shown and the panel redrawn. If the bit is set, no
        /// request is sent and only the reward list opens.
        /// </summary>
        private void OnClickChestOne()
        {
            var dialogProxy = Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
			
            if ((AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_step & 1) != 1)
            {
                AllianceSignInProxy.Instance.AllianceSignInClaimReward(() =>
                {
                    if (AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
                    {
                        dialogProxy.OpenDialog("alliancesigninrewarddialog",
                                               AllianceSignInProxy.Instance.allianceSignInVO, false);
                    }

                    // The counter is read from the proxy when the callback runs, not when the
                    // chest was clicked.
                    if(AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_counter >= int.Parse(rewardLevel[0]))
                    {
                        ToasterProxy.ShowToaster(DI18n.T("alliancesignin.toaster.getrewards"), "toaster_i");

                        if (AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
                        {
                            // The granted items come from signInRewardVO, the claim result, not
                            // from signOnclickVO, which the daily sign-in uses.
                            PlayerProxy.Instance.PlayerVO.UpdateItems(
                                GetItemsFromItemPair(AllianceSignInProxy.Instance.signInRewardVO.player_items));
                        }
                        UpdateSignInButtonState();
						// Sent after the player's items are updated, so listeners see the new
						// totals.
						ApplicationFacade.Instance.SendNotification("ITEM_UPDATED");
						UpdateSignInBoxReward(AllianceSignInProxy.Instance.signInfoVO);
                    }
                }, int.Parse(rewardLevel[0]));
            }
            else if (AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
            {
                dialogProxy.OpenDialog("alliancesigninrewarddialog",
                                               AllianceSignInProxy.Instance.allianceSignInVO, false);
            }
        }

        /// <summary>
        /// Same flow as chest one, with bit 2 and the second threshold.
        /// </summary>
        private void OnClickChestTwo()
        {
            var dialogProxy = Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy;

            if ((AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_step & 2) != 2)
            {
                AllianceSignInProxy.Instance.AllianceSignInClaimReward(() =>
                {
                    if (AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
                    {
                        dialogProxy.OpenDialog("alliancesigninrewarddialog",
                                               AllianceSignInProxy.Instance.allianceSignInVO, false);
                    }
			
                    if (AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_counter >= int.Parse(rewardLevel[1]))
                    {
                        ToasterProxy.ShowToaster(DI18n.T("alliancesignin.toaster.getrewards"), "toaster_i");

                        if (AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
                        {
                            PlayerProxy.Instance.PlayerVO.UpdateItems(
                                GetItemsFromItemPair(AllianceSignInProxy.Instance.signInRewardVO.player_items));
                        }
                        UpdateSignInButtonState();
						ApplicationFacade.Instance.SendNotification("ITEM_UPDATED");
						UpdateSignInBoxReward(AllianceSignInProxy.Instance.signInfoVO);
                    }
                }, int.Parse(rewardLevel[1]));
            }
            else if (AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
            {
                dialogProxy.OpenDialog("alliancesigninrewarddialog",
                                               AllianceSignInProxy.Instance.allianceSignInVO, false);
            }
        }

        /// <summary>
        /// Same flow as chest one, with bit 4 and the third threshold. The callback also requires
        /// bit 4 to be set by then before it grants items and refreshes.
        /// </summary>
        private void OnClickChestThree()
        {
            var dialogProxy = Facade.Instance.RetrieveProxy("dialogs") as DialogsProxy;

            if ((AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_step & 4) != 4)
            {
                AllianceSignInProxy.Instance.AllianceSignInClaimReward(() =>
                {
                    if (AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
                    {
                        dialogProxy.OpenDialog("alliancesigninrewarddialog",
                                               AllianceSignInProxy.Instance.allianceSignInVO, false);
                    }
			
                    if((AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_step & 4)==4 && AllianceSignInProxy.Instance.signInfoVO.alliance_sign_in_counter >= int.Parse(rewardLevel[2]))
                    {
                        ToasterProxy.ShowToaster(DI18n.T("alliancesignin.toaster.getrewards"), "toaster_i");

                        if (AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
                        {
                            PlayerProxy.Instance.PlayerVO.UpdateItems(
                                GetItemsFromItemPair(AllianceSignInProxy.Instance.signInRewardVO.player_items));
                        }
                        UpdateSignInButtonState();
						ApplicationFacade.Instance.SendNotification("ITEM_UPDATED");
						UpdateSignInBoxReward(AllianceSignInProxy.Instance.signInfoVO);
                    }
                }, int.Parse(rewardLevel[2]));
            }
            else if (AllianceSignInProxy.Instance.allianceSignInVO.sign_count != null)
            {
                dialogProxy.OpenDialog("alliancesigninrewarddialog",
                                               AllianceSignInProxy.Instance.allianceSignInVO, false);
            }
        }
		
        /// <summary>
        /// Daily sign-in. The proxy request's callback adds the items from signOnclickVO when
        /// sign_in rewards exist, then refreshes the button and bars, sends ITEM_UPDATED and shows
        /// the toast. The refresh and toast happen even when sign_in is null.
        /// </summary>
        private void AllianceSignInReward()
        {
            AllianceSignInProxy.Instance.SignIn(() =>
            {
                if (AllianceSignInProxy.Instance.allianceSignInVO.sign_in != null)
                {
                    PlayerProxy.Instance.PlayerVO.UpdateItems(GetItemsFromItemPair(AllianceSignInProxy.Instance.signOnclickVO.player_items));
                }
                UpdateSignInButtonState();
                UpdateSignInBoxReward(AllianceSignInProxy.Instance.signInfoVO);
                ApplicationFacade.Instance.SendNotification("ITEM_UPDATED");
                ToasterProxy.ShowToaster(DI18n.T("alliancesignin.toaster.getrewards"), "toaster_i");
            });
        }
		
        /// <summary>
        /// Turns the response pairs into an item-to-quantity map for UpdateItems. Each quantity
        /// goes through ToString and int.Parse, so it must print as a whole number. A repeated item
        /// name makes Dictionary.Add throw, and no map is returned.
        /// </summary>
        private Dictionary<string, int> GetItemsFromItemPair(List<item.ItemPair> itemPairs)
        {
            Dictionary<string, int> itemsDict = new Dictionary<string, int>();
            foreach (item.ItemPair itemPair in itemPairs)
            {
                itemsDict.Add(itemPair.item, int.Parse(itemPair.quantity.ToString()));
            }
            return itemsDict;
        }
}
