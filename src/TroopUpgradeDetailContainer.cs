/*
 * Shows one TroopUpgradeDetail cell per upgrade level, from 0 to troopSwitchStat.level, in a
 * TableView, together with a panel that slides between a folded and an open position. SeedTroopVO
 * wires the table delegates, resets the panel to folded and focuses the troop's own level. OnLeft
 * and OnRight move focus by one row, and updateUIFormat hides whichever button would step past
 * either end. OnFolder toggles IsOpen and tweens movable with iTween; OnFoldCallback fires at once
 * when opening and only after the tween when closing.
 */
using System;
using UnityEngine;
using System.Collections;

public class TroopUpgradeDetailContainer : MonoBehaviour {
    const float tweenTime = 0.5f;
    public event Action<bool> OnFoldCallback;

    public UIImageButton btnLeft;
    public UIImageButton btnRight;
    public UISprite arrow;
    public GameObject movable;
    public TableView tableView;
    public TroopUpgradeDetail itemTemplate;
    private bool _isOpen;

    private TroopUpgradeVO vo;

    /// <summary>
    /// Setting this only flips the arrow sprite (180 degrees when open); the panel movement happens
    /// in OnFolder.
    /// </summary>
    public bool IsOpen{
        get { return _isOpen; }
        set
        {
            _isOpen = value;
            if(_isOpen)
            {
                arrow.transform.localRotation = Quaternion.Euler(0, 0, 180);
            }else
            {
                arrow.transform.localRotation = Quaternion.identity;
            }
        }
    }

    public bool isEnabled = true;
    /// <summary>
    /// The delegates must be assigned before ReloadData asks for rows; updateUIFormat is also
    /// called directly so the buttons are right immediately, not only when onFinished fires.
    /// </summary>
    public void SeedTroopVO(TroopUpgradeVO vo){
        this.vo = vo;
        movable.transform.localPosition = new Vector3(0,-35,0);
        IsOpen = false;
        tableView.itemForRowAtIndexPath = CellOfList;
        tableView.numOfRows = GetTotalNum;
        tableView.onFinished = updateUIFormat;
        tableView.ResetPosition();
        tableView.ReloadData();
        tableView.Focus(vo.level, 0.1f, true);

        btnLeft.gameObject.SetActive(true);
        btnRight.gameObject.SetActive(true);
        updateUIFormat();
    }
    private void updateUIFormat(){
        if (tableView.FocusedItemIndex() == 0) {
            btnLeft.gameObject.SetActive(false);
        }
        else{
            btnLeft.gameObject.SetActive(true);
        }
        // The last index is row count minus one; with no vo, the count is 0 and this compares
        // against -1.
        if (tableView.FocusedItemIndex() == (GetTotalNum(tableView) - 1)) {
            btnRight.gameObject.SetActive(false);
        }
        else{
            btnRight.gameObject.SetActive(true);
        }
    }

    private void OnLeft(){
        if (tableView.FocusedItemIndex() != 0) {
            tableView.Focus(tableView.FocusedItemIndex() - 1, 0.25f, false);
        }
        updateUIFormat();
    }
    private void OnRight(){
        if (tableView.FocusedItemIndex() != (GetTotalNum(tableView) - 1)) {
            tableView.Focus(tableView.FocusedItemIndex() + 1, 0.25f, false);
        }
        updateUIFormat();
    }
    private void OnFolder(){
        if(!isEnabled)
        {
            return;
        }
        IsOpen = !IsOpen;
        if(IsOpen)
        {
            // When opening, subscribers are told before the slide starts; when closing, they are
            // told through the tween's oncomplete below.
            OnTweenFinished();
            MoveTo(movable,new Vector3(0,260 - ScreenAdapter.GetFooterOffset(1f),0));
        }else
        {
            MoveTo(movable,new Vector3(0,-35,0),true);
        }

    }
    public void Fold(){
        if (IsOpen){
            OnFolder();
        }
    }
    #region MOVING
    void MoveTo(GameObject go, Vector3 target, bool callback = false)
    {
        Hashtable ht = new Hashtable();
        ht.Add("position", target);
        ht.Add("time", tweenTime);
        ht.Add("islocal", true);

        if (callback)
        {
            // iTween finds OnTweenFinished by this string on this gameObject, so renaming the
            // method silently stops the closing callback.
            ht.Add("oncomplete", "OnTweenFinished");
            ht.Add("oncompletetarget", gameObject);
        }

        iTween.MoveTo(go, ht);
    }
    #endregion

    #region TABLE VIEW

    /// <summary>
    /// Reuses a dequeued cell when one exists, otherwise clones itemTemplate; Data is assigned only
    /// for indexes inside the row range.
    /// </summary>
    ListItem CellOfList(TableView tableView, int index)
    {
        var item = tableView.DequeueReusableItem(TroopUpgradeDetail.TypeName) as TroopUpgradeDetail;

        if(item == null)
        {
            item = tableView.CreatNewItem(itemTemplate) as TroopUpgradeDetail;
        }
        if(index >= 0 && index < GetTotalNum(tableView)){
            var info = new TroopUpgradeDetail.Info();
            info.vo = vo;
            info.level = index;
            item.Data = info;
        }
        return item;
    }

    int GetTotalNum(TableView tableView)
    {
        // Levels run from 0 to the last upgrade level inclusive; for example,
        // troopSwitchStat.level 5 gives 6 rows, indexes 0 to 5.
        return vo != null ? vo.upgradeManifest.troopSwitchStat.level + 1 : 0;
    }
    #endregion

    void OnTweenFinished()
    {
        OnFoldCallback(IsOpen);
    }
}
