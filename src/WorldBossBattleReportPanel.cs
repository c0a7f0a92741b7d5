/*
 * Builds the battle report layout. Awake instantiates the army list under the scroll panel before
 * any mediator fills it, and Start sizes the scroll view's clip area to the screen.
 */
using UnityEngine;

public class WorldBossBattleReportPanel : MonoBehaviour
{
	public UIPanel dragglePanel;
	public WorldBossReportArmy armyPrefab;
	
	[HideInInspector]
	public WorldBossReportArmy army;
	
	public ReportWorldBossTitle title;
	
	private void Awake() {
		
		GameObject item = Instantiate(armyPrefab.gameObject) as GameObject;
		item.transform.parent = dragglePanel.transform;
		item.transform.localPosition = Vector3.zero;
		item.transform.localScale = Vector3.one;
		army = item.GetComponent<WorldBossReportArmy>();
		
	}
	
	private void Start()
	{
		float scrollViewHeight = ScrollViewHeight();
		UIDraggablePanel scrollView = this.gameObject.GetComponentInChildren<UIDraggablePanel>();
		// The clip is centred at x 320 with width 640, its top edge sits at local y 0, and it
		// extends down by the computed height.
		scrollView.panel.clipRange = new Vector4(320, -scrollViewHeight/2, 640, scrollViewHeight);
	}
	
	private float ScrollViewHeight ()
	{
		float uiRootScaledHeight = NGUITools.FindInParents<UIRoot>(this.gameObject).manualWidth;
		// Converts the UI root's manualWidth to a UI height for the real aspect ratio, then
		// subtracts fixed heights. E.g. 640 on a 1080x1920 screen gives about 1137.8, and minus
		// 359 leaves about 778.8.
		float uiRootRealHeight = uiRootScaledHeight / Screen.width * Screen.height;
		float scrollViewHeight = uiRootRealHeight - 93 - 266;
		return scrollViewHeight;
	}
}
