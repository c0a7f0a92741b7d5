/*
 * Lets the player choose a transformation form for a dragon other than the one it has now. Awake
 * works out a centred position for a single option. Start reads the dragon type from the page data
 * and fills one or two option slots with the remaining form ids, depending on how many forms the
 * dragon has. The checkbox sets which slot is active, and confirming sends that slot's form to the
 * dragon proxy. On success a toast is shown, the dialog closes and a transform event is sent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PureMVC.Interfaces;

public class ChooseTransformat : UIPageMediator
{

    public LoadTexture[] formatIcons;
    public UILabel[] formatLabel;

    public GameObject transform1;
    public GameObject transform2;
    public UICheckbox cbx1;
    public UICheckbox cbx2;

    /// <summary>
    /// Maps each option slot to the form id it offers.
    /// </summary>
    private int[] formats;
    /// <summary>
    /// 0 when the first checkbox is checked, otherwise 1.
    /// </summary>
    private int activeIndex;
    private string dragonType;
    private BoxCollider dialogBox;
    private BoxCollider cbxBox;
    private Vector3 centerPos;

    public override string NAME
    {
        get
        {
            return "ChooseTransformationMediator";
        }
    }

    public override void Awake()
    {
        base.Awake();

        dialogBox = base.collider as BoxCollider;
        cbxBox = cbx1.collider as BoxCollider;
        Vector3 v = transform1.transform.localPosition;
        // Centres a lone option horizontally. Example: a 600-wide dialog and a 200-wide checkbox
        // give x = 200.
        centerPos = new Vector3((dialogBox.size.x - cbxBox.size.x) / 2, v.y, v.z); 
    }

    private void Start()
    {

        DragonFeedProxy dfp = Facade.RetrieveProxy("DragonFeedProxy") as DragonFeedProxy;
        this.dragonType = this.data as string;
        int mod = DragonConstants.TransformatCount(dragonType);
        int currentFormat = city.GetDragonByType(dragonType).transform;

        int realIndex = 0;
        int i = 0;

        formats = new int[mod];

        switch (mod)
        {
            case 2:
                transform1.SetActive(true);
                transform2.SetActive(false);
                transform1.transform.localPosition = centerPos;
                // With two forms there is only one option: form 0 unless the current form is 0, in
                // which case the form comes from the feed proxy's current dragon.
                i = currentFormat == 0 ? dfp.CurrentDragon.transform : 0;
                formats[realIndex] = i;
                SetFormate(realIndex, i);
                break;
            case 3:
                transform1.SetActive(true);
                transform2.SetActive(true);
                i = 0;

                // With three forms, every form except the current one is offered in turn. Example:
                // current form 1 fills slot 0 with form 0 and slot 1 with form 2. Any other count
                // sets up no slots.
                for (; i < mod; i++)
                {
                    if (i != currentFormat)
                    {
                        formats[realIndex] = i;
                        SetFormate(realIndex, i);
                        realIndex++;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Form 0 is labelled and drawn as baby; every other form is shown as adult.
    /// </summary>
    private void SetFormate(int slot, int format)
    {
        if (format == 0)
        {
            formatLabel[slot].text = PrivetorUtilities.DI18n.T("dialogs.dragon.baby");
            formatIcons[slot].spriteName = "baby";
        }
        else
        {
            formatLabel[slot].text = PrivetorUtilities.DI18n.T("dialogs.dragon.adult");
            formatIcons[slot].spriteName = "adult";
        }
    }

    private void Update()
    {
    }

    private void OnActivate(bool isCheck)
    {
        this.activeIndex = isCheck ? 0 : 1;
    }

    private void OnConfirm()
    {
        int transform = formats[activeIndex];
        (Facade.RetrieveProxy("DragonProxy") as DragonProxy).UseTransform(transform, this.dragonType, TransfromOk);
    }

    /// <summary>
    /// DragonVO is read again here, so the toast shows the dragon's size after the transform.
    /// </summary>
    private void TransfromOk()
    {
        ToasterProxy toaster = Facade.RetrieveProxy("toaster") as ToasterProxy;

        Dictionary<string, object> contentParams = new Dictionary<string, object>();
        contentParams["DragonName"] = DragonVO.name;
        contentParams["DragonSize"] = PrivetorUtilities.DI18n.T("dialogs.dragon." + DragonConstants.DragonAge(DragonVO.transform).ToLower());

        toaster.ShowMessage(PrivetorUtilities.DI18n.T("items.dragontransform.toaster-use", contentParams), "toaster_i", false);
        (Facade.RetrieveProxy("dialogs") as DialogsProxy).CloseCurrentDialog();
        SyveNia.EventManager.Get().SendEvent(null, SyveNia.EventType.DragonFeed_Transform, DragonVO.type, DragonVO.transform);
    }

    protected CityProxy CityProxy
    {
        get { return Facade.RetrieveProxy("cityProxy") as CityProxy; }
    }
    protected CityDetail city
    {
        get
        {
            return this.CityProxy.GetCityById(this.CityProxy.City.id).city;
        }
    }
    
    protected GreatDragon DragonVO
    {
        get
        {
            return city.GetDragonByType(dragonType);
        }
    }
}
