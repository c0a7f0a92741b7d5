/*
 * Quest detail page. Assigning Quest fills the title, texts, icon, decoration and reward grid from
 * the quest, and decides which of the goto and claim buttons show. The decoration texture arrives
 * asynchronously through AssetManager, so it can appear after the rest of the page. Each Quest
 * assignment raises a flag that the next Update consumes to recompute the ScrollView bounds and
 * jump to the top. Clicks are re-raised as the Goto and Claim events for the owning panel to
 * handle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestDetails : BasicUIPage
{
    
	public event EventHandler Goto;
	public event EventHandler Claim;
	
	public UILabel TitleLabel;
	public UILabel DescriptionLabel;
	public UILabel SubDescriptionLabel;
	public LoadTexture QuestIcon;
	public UITexture Decoration;
	public QuestRewardsTable RewardsTable;
	public UIAtlas IconAtlas;
	
	private QuestVO quest;

	public GameObject GotoButton;
	public GameObject ClaimButton;
	
	private bool shouldUpdateBounds = true;

	#region MonoBehaviour

    public void Awake()
    {
        base.Awake();
    }

    void OnDestroy()
    {
    }
    
	#endregion MonoBehaviour

	#region Data

	public string Title
	{
		get { return TitleLabel.text; }
		set { TitleLabel.text = value; }
	}

	public string Description
	{
		get { return DescriptionLabel.text; }
		set { DescriptionLabel.text = value; }
	}

	public string SubDescription
	{
		get { return SubDescriptionLabel.text; }
		set { SubDescriptionLabel.text = value; }
	}

	public string QuestIconName
	{
        get { return QuestIcon.spriteName; }
        set { QuestIcon.spriteName = value; }
	}
	
	public string DecorationName
	{
		set
		{
			// Runs when the load finishes; a null texture leaves the previous decoration in place.
			// Toggling the object off and on after the swap makes the widget go through disable
			// and enable again.
			Action<Texture2D> LoadCompletedHandler = delegate(Texture2D tex){
				if(tex)
				{
					Decoration.mainTexture = tex;
					Decoration.gameObject.SetActive(false);
					Decoration.gameObject.SetActive(true);
				}
			};

			AssetManager.Instance.LoadTexture( value, LoadCompletedHandler, Decoration, "UITextures/quest_avatar/" + value );
		}
	}

	public IDictionary<ItemManifestVO, int> Rewards
	{
		get { return RewardsTable.Data; }
		set { RewardsTable.Data = value; }
	}
		
	public QuestVO Quest
	{
		get { return quest; }
		set
		{
            quest = value;
            
            Title = quest.objectives;
            Description = quest.description;
            SubDescription = quest.howto;
            QuestIconName = quest.image;
            DecorationName = quest.avatar;
            Rewards = quest.rewardItemManifests;
            HasClaimButton = quest.completed;
            // Goto is offered only for an unfinished quest, with guidance tasks switched on, that
            // the guidance mediator reports as known. A completed quest shows claim instead, so
            // the two buttons never show together.
            HasGotoButton = !quest.completed && ApplicationVO.isOpenGuidanceTask  && GuidanceTaskMeditor.Instance.IstHaveQuest(quest);
            shouldUpdateBounds = true;
		}
	}
	
	public void Update()
	{
		// The flag is cleared before the work, so bounds are recalculated once per Quest
		// assignment rather than every frame.
		if(shouldUpdateBounds)
		{
			shouldUpdateBounds = false;
			GetComponent<ScrollView>().UpdateBounds();
			GetComponent<ScrollView>().MoveToTop();
		}
	}
		#endregion Data
		
		#region Button's Message
		private void OnGotoButtonClicked(GameObject target)
		{
			if(Goto != null)
			{
				Goto(this, new EventArgs());
			}
		}
	
		public bool HasGotoButton
		{
			get{ return GotoButton.activeInHierarchy; }
            set{ GotoButton.SetActive( value ); }
		}
	
		private void OnClaimButtonClicked(GameObject target)
		{
			if(Claim != null)
			{
				Claim(this, new EventArgs());
			}
		}
	
		public bool HasClaimButton
		{
			get{ return ClaimButton.activeInHierarchy; }
			set{ ClaimButton.SetActive( value ); }
		}
		#endregion Button's Message
	}
