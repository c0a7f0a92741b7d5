/*
 * Renders one countdown gift chest as a list row: a chest icon with its ruby value, up to eight
 * reward cells, an open button with a timer, and a locked state. Awake builds the eight reward
 * cells once and records the original background sizes and bottom positions. SetData then rebuilds
 * the whole layout from those recorded values on every call. SetTime switches between the timer
 * and the open button, and clicks leave the row through the two handler fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CountdownGiftChest : ListItem {
    public static string TypeName = "CountdownGiftChest";
    public static float RAW_HEIGHT = 334;
    /// <summary>
    /// Amount the top background shrinks by when the chest is locked, which is also when SetData
    /// hides the bottom bar.
    /// </summary>
    public static float LOCKED_HEIGHT_DIF = 42;
    
    /// <summary>
    /// Receives the chest id of the gift last passed to SetData when OpenChest runs.
    /// </summary>
    public Action<int> openChestHandler;
    /// <summary>
    /// Handed to every reward cell filled by SetData, so cell clicks reach the owner directly.
    /// </summary>
    public Action<CountdownGiftInfoPanel.ItemVO, Transform> clickItemHandler;

    [AutoBind]
    public ItemsGrid gridItems;

    [AutoBind]
    public LoadTexture texChest;

    [AutoBind]
    public UILabel lblChestRuby;

    [AutoBind]
    public UILabel lblChestValue;

    [AutoBind]
    public UILabel lblFreeNow;

    [AutoBind]
    public UILabel lblOpen;

    [AutoBind]
    public LoadTexture texFlag;

    [AutoBind]
    public GameObject goBottom;

    [AutoBind]
    public UISprite sprBg0;

    [AutoBind]
    public UISprite sprBg1;

    [AutoBind]
    public UISprite sprMask;

    [AutoBind]
    public UILabel lblWarning;

    [AutoBind]
    public UILabel lblTimer;

    [AutoBind]
    public UIImageButton btnOpen;

    [AutoBind]
    public GameObject timer;

    [AutoBind]
    public UISprite sprLock;

    public override string Type {
        get {
            return TypeName;
        }
    }

    public CountdownGiftItem itemTemplate;

    private List<CountdownGiftItem> _items = new List<CountdownGiftItem>();
    /// <summary>
    /// Original sizes and positions read in Awake; SetData always computes from these, so repeated
    /// calls never add the extra row height twice.
    /// </summary>
    private float _bg0Height;
    private float _bg1Height;
    private float _bottomPosY;
    private float _lblWarningPosY;
    private CountdownGiftVO.CountDownGift _gift;
    public UIAnchorAdjustor adjustor;

    public void Awake() {
        lblChestValue.text = PrivetorUtilities.DI18n.T("countdown.name.value");
        lblWarning.text = PrivetorUtilities.DI18n.T("countdown.name.unlock");
        lblOpen.text = PrivetorUtilities.DI18n.T("common.open");
        texFlag.spriteName = "countdowngift_titlebg";
        // localScale.y serves as the sprite's height here, and SetScaleY later overwrites it.
        _bg0Height = sprBg0.transform.localScale.y;
        _bg1Height = sprBg1.transform.localScale.y;
        _bottomPosY = goBottom.transform.localPosition.y;
        _lblWarningPosY = lblWarning.transform.localPosition.y;

        // Eight cells are made up front; SetData fills at most that many and ignores any further
        // gift items.
        for (int i = 0; i < 8; i++) {
            CountdownGiftItem item = Instantiate(itemTemplate) as CountdownGiftItem;
            _items.Add(item);
            gridItems.AddItem(item.gameObject);
        }
    }

    private void SetScaleY(Transform t, float y) {
        var temp = t.localScale;
        temp.y = y;
        t.localScale = temp;
    }

    private void SetPosY(Transform t, float y) {
        var temp = t.localPosition;
        temp.y = y;
        t.localPosition = temp;
    }

    public void SetTime(string time) {
        // A null or empty time hides the timer and enables the open button; any other text is
        // shown and disables the button.
        if (string.IsNullOrEmpty(time)) {
            timer.gameObject.SetActive(false);
            btnOpen.isEnabled = true;
        } else {
            lblTimer.text = time;
            timer.gameObject.SetActive(true);
            btnOpen.isEnabled = false;
        }
    }

    public void SetData(CountdownGiftVO.CountDownGift gift, bool locked) {
        _gift = gift;
        gridItems.Reset();
        texChest.spriteName = gift.icon_name;
        if (locked) {
            // Locked chests are drawn at about half brightness per colour channel, with full
            // alpha.
            texChest.color = new Color(0.5019608f, 0.5019608f, 0.5019608f, 1f);
            sprLock.gameObject.SetActive(true);
        } else {
            texChest.color = new Color(1, 1, 1, 1);
            sprLock.gameObject.SetActive(false);
        }
        lblChestRuby.text = gift.value.ToString();
        sprMask.gameObject.SetActive(locked);
        goBottom.gameObject.SetActive(!locked);
        lblWarning.gameObject.SetActive(locked);
        // Up to four items fit the base layout. Five or more need a second row, so both
        // backgrounds and the mask grow by one cell height plus vertical padding, and the bottom
        // bar and warning move down by the same amount. Example: a locked chest with six items
        // gets a top background of its original height, plus that row, minus 42.
        if (gift.items.Count <= 4) {
            SetScaleY(sprBg0.transform, _bg0Height - (locked ? LOCKED_HEIGHT_DIF : 0));
            SetScaleY(sprBg1.transform, _bg1Height);
            SetScaleY(sprMask.transform, _bg1Height);
            SetPosY(goBottom.transform, _bottomPosY);
            SetPosY(lblWarning.transform, _lblWarningPosY);
        } else {
            float plusHeight = (ItemsGrid.cellHeight + ItemsGrid.cellPaddingVertical);
            SetScaleY(sprBg0.transform, _bg0Height + plusHeight - (locked ? LOCKED_HEIGHT_DIF : 0));
            SetScaleY(sprBg1.transform, _bg1Height + plusHeight);
            SetScaleY(sprMask.transform, _bg1Height + plusHeight);
            SetPosY(goBottom.transform, _bottomPosY - plusHeight);
            SetPosY(lblWarning.transform, _lblWarningPosY - plusHeight);
        }
        // Cells are bound in gift order, and the loop stops at index 8 because only eight cells
        // exist. Each cell gets its icon, amount, title and the player's owned quantity.
        int index = 0;
        foreach (CountdownGiftVO.GiftItem item in gift.items) {
            if (index >= 8) {
                break;
            }
            CountdownGiftItem panel = _items[index];
            ItemManifestVO vo = ItemsManifestProxy.itemsManifestVO.GetItemManifestByName(item.item);
            panel.SetData(vo.icon, item.num, vo.title, PlayerProxy.Instance.PlayerVO.GetItemQuantity(item.item));
            panel.clickItemHandler = clickItemHandler;
            gridItems.ActiveItem(index);
            index++;
        }
        // Runs after all size and position changes, so the anchors follow the new layout.
        adjustor.UpdateLayout();
    }

    /// <summary>
    /// Uses the gift stored by SetData, so SetData must have been called first.
    /// </summary>
    private void OpenChest() {
        if (openChestHandler != null) {
            openChestHandler(_gift.chestid);
        }
    }
}
