/*
 * Draws one campaign map tile from a status. UpdateUI stores the status and picks the building
 * sprite by npcid, the atlas, and which overlay icon, fighting label and arrow are visible. While
 * the stored status is PROCESSING, Update plays a seven-frame fighting icon loop and cycles dots
 * after the localized fighting label. Clicks are forwarded to OnClickAction with the tile's npcid.
 */
using UnityEngine;
using PrivetorUtilities;

public class CampaignMapTile : MonoBehaviour
{
	public static UIAtlas CampaignAtlas;
	public static UIAtlas CampaignAtlasGray;

	public UISprite building;
	public UISprite icon;
	public UILabel fighting;
	public UISprite arrow;
	/// <summary>
	/// Indexed by npcid to build the building sprite name, so npcid must lie in 0..10 or UpdateUI
	/// throws IndexOutOfRangeException.
	/// </summary>
	private static readonly string[] Name = {"null", "01", "01", "03", "03", "05", "05", "07", "08", "09", "10"};
	
	public int npcid;
	
	public enum kCampaignTileStatus
	{
		PROCESSED = 0,
		PROCESSREADY = 1,
		PROCESSING = 2,
		REPORTREADY = 3,
		ARMOR = 4,
		UNABLE = 5
	}
	private kCampaignTileStatus mStatue;

	private int mUpdateFrame = 0;
	/// <summary>
	/// 280 is a multiple of both 14 (2 updates times 7 frames) and 40 (10 updates times 4
	/// suffixes), so resetting the counter at 280 restarts both loops at their first step without a
	/// jump.
	/// </summary>
	private const int FrameCircle = 280;
	private const int FightAnimationStep = 2;
	private const int FightAnimationLength = 7;
	private const int FightLabelStep = 10;
	private const int FightLabelLenght = 4;
	private static string[] FightingSuffix = {string.Empty, ".", "..", "..."};

	public System.Action<int> OnClickAction;

	void OnCampainTileClicked()
	{
		// OnClickAction must be assigned before a click arrives, or this throws
		// NullReferenceException.
		OnClickAction(npcid);
	}

	void Awake()
	{
		if (!Application.isPlaying)
			return;
	}
		
	void Update()
	{
		if (mStatue == kCampaignTileStatus.PROCESSING)
		{
			mUpdateFrame ++;
			if (mUpdateFrame >= FrameCircle)
				mUpdateFrame = 0;
			
			// Each icon frame lasts two updates; at counter 15, 15/2 = 7 and 7 % 7 = 0, giving
			// npc_f1.
			int frame = (mUpdateFrame / FightAnimationStep) % FightAnimationLength;
			icon.spriteName = string.Format("npc_f{0}", frame + 1);
			icon.MakePixelPerfect();
			
			// Each suffix lasts ten updates; at counter 25, 25/10 = 2, so the label ends with two
			// dots.
			int index = (mUpdateFrame / FightLabelStep) % FightLabelLenght;
			fighting.text = string.Format("{0}{1}", PrivetorUtilities.DI18n.T("guidance.npc-instance.fighting"), FightingSuffix[index]);
		}
	}
	
    public void UpdateUI(kCampaignTileStatus status)
    {
    	mStatue = status;
		
		switch (status)
		{
		case kCampaignTileStatus.UNABLE:
    		building.spriteName = string.Format("npc_tile_{0}", Name[npcid]);
			icon.gameObject.SetActive(true);
			icon.spriteName = "npc_icon_lock";
			icon.gameObject.transform.localPosition = new Vector3(0,0,0);
			icon.MakePixelPerfect();
    		break;
    	case kCampaignTileStatus.PROCESSREADY:
    		building.spriteName = string.Format("npc_tile_{0}", Name[npcid]);
			icon.gameObject.SetActive(false);
    		break;
    	// No sprite name is set here because Update replaces it every frame while the status stays
    	// PROCESSING.
    	case kCampaignTileStatus.PROCESSING:
    		building.spriteName = string.Format("npc_tile_{0}", Name[npcid]);
			icon.gameObject.SetActive(true);
			icon.gameObject.transform.localPosition = new Vector3(0,40,0);
			icon.MakePixelPerfect();
    		break;
		case kCampaignTileStatus.REPORTREADY:
			building.spriteName = string.Format("npc_tile_{0}", Name[npcid]);
			icon.gameObject.SetActive(true);
			icon.spriteName = "npc_icon_Report";
			icon.gameObject.transform.localPosition = new Vector3(0,40,0);
			icon.MakePixelPerfect();
			icon.MarkAsChanged();
			break;
		case kCampaignTileStatus.ARMOR:
			building.spriteName = string.Format("npc_tile_{0}", Name[npcid]);
			icon.gameObject.SetActive(true);
			icon.spriteName = "beginner_chest";
			icon.gameObject.transform.localPosition = new Vector3(0,-10,0);
			icon.MakePixelPerfect();
			icon.MarkAsChanged();
			break;
    	case kCampaignTileStatus.PROCESSED:
    		building.spriteName = string.Format("npc_tile_{0}", Name[npcid]);
			building.atlas = CampaignAtlasGray;
			building.MarkAsChanged();
			icon.gameObject.SetActive(false);
    		break;
    	}
		// Every other status restores the color atlas, so a tile that leaves PROCESSED loses the
		// gray look.
		if (status != kCampaignTileStatus.PROCESSED)
		{
			building.atlas = CampaignAtlas;
			building.MarkAsChanged();
		}
		building.MakePixelPerfect();
		fighting.gameObject.SetActive(status == kCampaignTileStatus.PROCESSING);
		
		arrow.gameObject.SetActive(status == kCampaignTileStatus.PROCESSREADY);
    }
}
