/*
 * Builds an information page of four entries: InitInfoPage clones itemTemplate four times, adds
 * each to the scroll list, gives it its index 0 to 3 and sizes its background; HideInfoDialog just
 * deactivates the panel.
 */
using PrivetorUtilities;

public class AssignGeneralInfo:UIPanel {
    public DScrollList contentList;
    public AssignGeneralInfolItem itemTemplate;
    public AssignGeneralInfolItem[] infoItem;

    public void InitInfoPage() {

        infoItem = new  AssignGeneralInfolItem[4];
        for (int i = 0; i < 4; i++) {
            infoItem [i] =Instantiate(itemTemplate)as AssignGeneralInfolItem;
            contentList.AddItem (infoItem [i].gameObject);
            infoItem [i].InitItem (i);
            infoItem [i].AutoLayout ();
        }
    }


    private void OnInfoBtnClicked() {

    }

    private void HideInfoDialog() {
        Debuger.LogWarning("destory info dialog");
        this.gameObject.SetActive(false);
    }


}
