/*
 * A city building slot whose renderer is a named child of mainBuilding, or its first child if that
 * name is missing, cached on first use. SetState maps Idle to the Close animation state and Active
 * to Open on that renderer, if it has an AnimatedSpritesManage.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class CityBuilding : BuildingSlot
{

	
	// for city building
	public GameObject mainBuilding;
	public UILabel level;
	public BuildingTag buildingTag;
	public string buildingName;
	public string buildingOriginName;
	
	public enum BuildingState
	{
		Idle,
		Active
	}
	
	private GameObject mainRenderer;
		
	private BuildingState mState;
	
	public CityBuilding()
	{
		
	}
	
	public void Start()
	{

	}
	
	public void SetState(BuildingState state)
	{
		mState = state;
		ResetStateAnimation();
	}
	
	public void ResetStateAnimation()
	{
		if(MainRenderer == null)
			return;
		
		
		AnimatedSpritesManage animationSprit = MainRenderer.transform.GetComponent<AnimatedSpritesManage>();
		if (animationSprit == null)
			return ;

		switch (mState)
		{
		case BuildingState.Idle:				
			animationSprit.State = "Close";
			break;
		case BuildingState.Active:
			animationSprit.State = "Open";
			break;
		}
	}
	
	public override GameObject MainRenderer
	{
		get
		{
			if(mainBuilding == null)
				return null;
			// The renderer is cached once, so a later change to buildingOriginName does not update
			// it.
			if(mainRenderer == null)
			{
				if(mainBuilding.transform.FindChild(buildingOriginName) != null)
					mainRenderer = mainBuilding.transform.FindChild(buildingOriginName).gameObject;
				else
					mainRenderer = mainBuilding.transform.GetChild(0).gameObject;
			}
			return mainRenderer;
		}
	}
    protected override void OnDestroy()
    {
        // The building is unloaded by buildingName only when mainBuilding has more than one child.
        if (mainBuilding && mainBuilding.transform.childCount > 1 && mainBuilding.transform.GetChild(0))
        {
            AssetManager.Instance.UnloadBuilding(buildingName, this);
        }
        // This repeats the base cleanup for a hit in progress, since the base OnDestroy is not
        // called here.
        if (hitEffect != null && isHitted)
        {
            isHitted = false;
            if (map != null)
                map.OnHitSlot();
        }
    }
}
