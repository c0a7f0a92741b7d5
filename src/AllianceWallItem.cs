/*
 * Renders one alliance wall message in an erasable list. The Data setter stores the row and calls
 * SetData, which fills in the sender, the text and the time and lays out the name label. CanEdit
 * limits editing to the sender or to a player whose alliance_role is "overlord" or "lord".
 * Entering edit mode reveals the checkbox after a tween. ClickCheck ties the checkbox to the
 * remove button, the text width and the message's selected and isShowRemove flags, so the
 * selection is restored when the row is bound again. DeleteWall raises the "DeleteItem" handler
 * passed to SetHandlers.
 */
using System;
using UnityEngine;
using PrivetorUtilities;

public class AllianceWallItem : ErasableItem
{
    public static String TypeName = "AllianceWallItem";
	public UILabel lblDate;
	public UILabel lblDesc;
	public UILabel lblName;
	public UILabel lblRemove;
	public UICheckbox checkbox;
	public UIImageButton removeButton;
	public UISprite rankIco;
	private AllianceWallResponse.AllianceMessage allianceMsg;

	public override string Type { get { return TypeName;} }

	public event EventHandler<ListItem.ItemEventArgs> DeleteHandler;

	private void Awake()
	{
        base.Awake();
        // Adds the name, text and date to tweenGroup so they move together with the edit tween.
        AddToGroup(tweenGroup.gameObject, lblName.gameObject);
        AddToGroup(tweenGroup.gameObject, lblDesc.gameObject);
		AddToGroup(tweenGroup.gameObject, lblDate.gameObject);

		checkbox.gameObject.SetActive(false);
		removeButton.gameObject.SetActive(false);
	}

	private void Start()
	{
		lblRemove.text = DI18n.T("common.delete");
	}

	public void SetData(AllianceWallResponse.AllianceMessage vo) 
	{ 
		// allianceMsg is taken from rowData, so SetData expects rowData to already hold this
		// message, as the Data setter ensures.
		allianceMsg = rowData as AllianceWallResponse.AllianceMessage;

		// orgLblPos is a Vector3 copy that is changed below and written back to lblName. initPos
		// keeps the original y and z for SetRank.
		Vector3 orgLblPos = lblName.transform.localPosition;
		Vector3 initPos = new Vector3(orgLblPos.x,orgLblPos.y,orgLblPos.z);


		// A sender id of -1 marks a message from the alliance itself. The name shows in red with
		// no rank icon and lines up with the description's x.
		if (vo.sender.id == -1)
		{
			lblName.text = "[ff0000]" + DI18n.T("common.alliance");
			rankIco.gameObject.SetActive(false);
			orgLblPos.x = lblDesc.transform.localPosition.x;
		}
		else
		{
			lblName.text = vo.sender.name;
		    rankIco.gameObject.SetActive(true);
            ArenaConstants.SetRank(rankIco, vo.arena_title, lblName, new Vector3(lblDesc.transform.localPosition.x, initPos.y, initPos.z));
			// Otherwise the name starts after the rank icon, at the icon's x plus its x scale.
			orgLblPos.x = rankIco.transform.localPosition.x + rankIco.transform.localScale.x;
		}
		
		lblName.transform.localPosition = orgLblPos;

		lblDesc.text = vo.message;
	    // created_at holds Unix seconds; for example 86400 shows as 70-01-02 with the time of day
	    // in a 24-hour clock.
	    long number1 = Convert.ToInt64(vo.created_at);
	    DateTime date1 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
		DateTime dt = date1.AddSeconds(number1);
		lblDate.text = dt.ToString("yy-MM-dd HH:mm:ss");
		// Restores the stored selection, then ClickCheck applies it to the remove button and the
		// text width.
		checkbox.isChecked = allianceMsg.selected;
		ClickCheck();
	}

	public override object Data
	{
		get { return rowData; }
		set 
		{ 
			rowData = value;
			SetData(rowData as AllianceWallResponse.AllianceMessage);
		}
	}

	public AllianceWallResponse.AllianceMessage vo
	{
		get
		{
			return rowData as AllianceWallResponse.AllianceMessage;
		}
	}

    private bool CanEdit()
    {
        if (PlayerProxy.Instance.PlayerVO.id == vo.sender.id || PlayerProxy.Instance.PlayerVO.alliance_role == "overlord" || PlayerProxy.Instance.PlayerVO.alliance_role == "lord")
        {
            return true;
        }
        return false;
    }

	public void DeleteWall()
	{
		// Requires SetHandlers to have run first with a "DeleteItem" entry.
		DeleteHandler(this, new ItemEventArgs(rowData, 1));
	}

	public override void SetHandlers(System.Collections.Generic.Dictionary<string, EventHandler<ListItem.ItemEventArgs>> handlers)
	{
		base.SetHandlers(handlers);
		// The indexer throws if the dictionary has no "DeleteItem" key.
		DeleteHandler = handlers["DeleteItem"];
	}

	public override void EnterEditMod(bool needAnimation = true)
	{
        if (CanEdit())
        {
            // The string matches the private method ShowDeletingComplete, which shows the
            // checkbox. Players who cannot edit never get a checkbox.
            PlayTween(true, "ShowDeletingComplete");
        }
		else
		{
			checkbox.gameObject.SetActive(false);
		}
	}

	public override void QuitEditMod(bool needAnimation = true)
	{
		checkbox.gameObject.SetActive(false);
		checkbox.isChecked = false;
		PlayTween(false, "HideDeletingComplete");
	}

	void ShowDeletingComplete()
	{
		checkbox.gameObject.SetActive(true);
	}

	void HideDeletingComplete()
	{
		removeButton.gameObject.SetActive (false);
	}

	void ClickCheck()
	{
        if (checkbox.isChecked && CanEdit())
		{
			removeButton.gameObject.SetActive(true);
			// Narrows the text to 380 while the remove button is shown and restores it to 550
			// otherwise.
			lblDesc.lineWidth = 380;
			allianceMsg.selected = true;
			allianceMsg.isShowRemove = true;
		}
		else
		{
			removeButton.gameObject.SetActive (false);
			lblDesc.lineWidth = 550;
			allianceMsg.selected = false;
			allianceMsg.isShowRemove = false;
		}
	}

	public override bool Visible
	{
		get
		{
			// Visible maps directly onto the GameObject's active state.
			return this.gameObject.activeInHierarchy;
		}
		set
		{
			this.gameObject.SetActive(value);
		}
	}
}
