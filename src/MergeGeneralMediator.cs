/*
 * Runs the merge page of the general dialog, where a base general and an other general are picked
 * from the general list and merged through GeneralProxy. It attaches to the dialog's PageOpened on
 * "generalDialogOpened". Each time "mergeGeneralId" opens, it rewires the page callbacks and
 * refreshes the merge preview. The baseGeneral and otherGeneral setters push every change into the
 * page slots and the merge button state. After a successful merge and its animation, it shows the
 * detail dialog and keeps the base selected while it can still be merged.
 */
using PureMVC.Interfaces;
using PureMVC.Patterns;
using UnityEngine;
using System;
using System.Collections.Generic;
using PrivetorUtilities;

public class MergeGeneralMediator : Mediator
{
    public new const string NAME = "mergeGeneralMediator";
    GeneralDialog generalDialog;
    GeneralProxy generalProxy;

    GeneralVO baseGeneralVO;
    GeneralVO otherGeneralVO;

    /// <summary>
    /// Setting the base always clears the other general, because the other's list is built around
    /// the base. The SetState call therefore ends false right after the base is set. Both setters
    /// go through mergeGeneralPage, so they need a bound dialog.
    /// </summary>
    GeneralVO baseGeneral {
        get {
			return baseGeneralVO;
		}
		set {
			baseGeneralVO = value;
			mergeGeneralPage.SetGeneral (mergeGeneralPage.baseSlot, baseGeneralVO);
			otherGeneral = null;
			mergeGeneralPage.SetBaseSlotSelected (baseGeneralVO != null);
            mergeGeneralPage.SetState (baseGeneral != null && otherGeneral != null);
		}
    }

    GeneralVO otherGeneral {
        get {
			return otherGeneralVO;
		}
		set {
			otherGeneralVO = value;
			mergeGeneralPage.SetGeneral (mergeGeneralPage.otherSlot, otherGeneralVO);
			mergeGeneralPage.SetState (baseGeneral != null && otherGeneral != null);
		}
    }

    public MergeGeneralMediator() : base(NAME)
    {
    }

    public override void OnRegister()
    {
        base.OnRegister();

    }

    public override IList<string> ListNotificationInterests()
    {
        IList<string> interests = base.ListNotificationInterests();
        interests.Add("generalDialogOpened");
        interests.Add("generalDialogClosed");

        return interests;
    }

    public override void HandleNotification(INotification notification)
    {
        base.HandleNotification(notification);

        switch (notification.Name)
        {
            case "generalDialogOpened":
                generalProxy = this.Facade.RetrieveProxy("GeneralProxy") as GeneralProxy;
                generalDialog = notification.Body as GeneralDialog;
                // A new PageOpened subscription is added on every open notification, on whichever
                // dialog is passed in.
                generalDialog.PageOpened += HandleGeneralDialogPageOpened;
                break;
            case "generalDialogClosed":
                generalDialog = null;
                generalProxy = null;
                break;
        }
    }

    void HandleGeneralDialogPageOpened(object sender, EventArgs e)
    {
        // Init and UpdateData run on every opening of the merge page, so the page callbacks are
        // reassigned each time it is shown.
        if ((e as UIPageDataContainer.PageOpenedEventArgs).PageID == "mergeGeneralId")
        {
            Init();
            UpdateData();
        }
    }

    void Init()
    {
        mergeGeneralPage.openHandler = HandleDialogOpen;
        mergeGeneralPage.baseSlot.ClickHandler = SelectBaseGeneralHandler;
        mergeGeneralPage.otherSlot.ClickHandler = SelectOtherGeneralHandler;
        mergeGeneralPage.mergeHandler = MergeGeneralHandler;
        mergeGeneralPage.clearHandler = ClearGenerals;
        mergeGeneralPage.mergeOver = MergeAnimationOver;
        mergeGeneralPage.Init();
    }

    public void SelectBaseGeneralHandler(object sender, EventArgs args)
    {
		// Picking the base takes the first selected general. A null or empty selection clears the
		// base, and with it the other general.
		OpenGeneralList (false, (List<GeneralVO> generalList) => {
			if (generalList != null && generalList.Count > 0) {
				baseGeneral = generalList[0];
			} else {
				baseGeneral = null;
			}
			UpdateData();		
		});
    }

    public void SelectOtherGeneralHandler(object sender, EventArgs args)
    {
		// Picking the other general passes true, so the list is given the current base. Only the
		// first selection is used.
		OpenGeneralList (true, (List<GeneralVO> generalList) => {
			if (generalList != null && generalList.Count > 0) {
				otherGeneral = generalList[0];
				mergeGeneralPage.SetGeneral (mergeGeneralPage.otherSlot, generalList[0]);
			} else {
				otherGeneral = null;
				mergeGeneralPage.SetGeneral (mergeGeneralPage.otherSlot, null);
			}
			UpdateData();
		});
    }

    public void MergeGeneralHandler()
    {
		if (baseGeneral != null && otherGeneral  != null) {
			// The request is sent only when both generals are chosen. Its result arrives in
			// MergeCallBack, which starts the page's merge animation.
			GeneralProxy.Instance.MergeGeneral (baseGeneral.id, otherGeneral.id, MergeCallBack);
		}
    }

    void MergeCallBack(bool success)
    {
        if (success)
        {
            mergeGeneralPage.StartMerge();
        }
        else
        {
            // A failed merge only logs, and both selections stay as they were.
            Debuger.LogWarning("merge fail!");
        }
    }

	void MergeAnimationOver()
	{		
		// The consumed other general is cleared first. The detail dialog then opens with the base
		// VO held before the merge, and the base is refreshed by ID. For example, merged_times 2
		// of max 3 keeps the updated general selected, while 3 of 3 clears it.
		otherGeneral = null;
		DialogsProxy dialogsProxy = this.Facade.RetrieveProxy("dialogs") as DialogsProxy;
		dialogsProxy.OpenDialog("GNEERAL_DETAIL", new GeneralDetail.OpenRequest{general = baseGeneral});
		GeneralVO newGeneralVO = generalProxy.GetGeneralById (baseGeneral.id);
		if (newGeneralVO.merged_times < newGeneralVO.max_merge_times) {
			baseGeneral = newGeneralVO;
		} else {
			baseGeneral = null;
		}
	}

    void OpenGeneralList(bool subGeneral, GeneralList.SelectResultHandler selectResultHandler)
    {
		if (subGeneral) {
			// For the other slot the base general is passed to the list; for the base slot nothing
			// is passed.
			generalDialog.generalList.SetSource("mergeGeneralId", subGeneral, selectResultHandler, baseGeneral, null, 0);
		} else {
			generalDialog.generalList.SetSource("mergeGeneralId", subGeneral, selectResultHandler, null, null, 0);
		}
		// The merge page ID goes into poolList before the list page opens, as GeneralListMediator
		// does in the other direction.
		generalDialog.poolList.Add("mergeGeneralId");
		generalDialog.OpenPage("generalListId");
    }

    void UpdateData()
    {
        // The expected merge result is computed only when both slots are filled; otherwise the
        // page gets false and null.
        bool ready = baseGeneral != null && otherGeneral != null;
        if (ready)
        {
            GeneralProxy.UpgradeExpect mergeExpect = generalProxy.GenerateMergeExpect(baseGeneral.id, otherGeneral.id);
            mergeGeneralPage.UpdateData(true, mergeExpect);
        }
        else
        {
            mergeGeneralPage.UpdateData(false, null);
        }
    }

    void ClearGenerals()
    {
        baseGeneral = null;
        otherGeneral = null;
        UpdateData();
    }

    MergeGeneralPage mergeGeneralPage
    {
        get
        {
            // This is null when no dialog is bound, which happens after "generalDialogClosed".
            return generalDialog != null ? generalDialog.mergeGeneralPage : null;
        }
    }

	/// <summary>
	/// This runs as the page's openHandler. A null request leaves the current selection untouched,
	/// clear empties both slots, and otherwise the request's general becomes the base, as when
	/// GeneralListMediator.OpenMerge opens this page.
	/// </summary>
	void HandleDialogOpen(MergeGeneralPage.OpenRequest request)
	{
		if (request != null) {
			if (request.clear) {
				baseGeneral = null;
				otherGeneral = null;
			} else {
				baseGeneral = request.general;
				otherGeneral = null;
			}
		}
	}
}
