/*
 * Sets up the AvA shop popup's navigation with three translated tabs, for buffs, speed-ups and
 * general, keyed "0" to "2". It also ties icon loading to table drags. Setup runs only in play
 * mode.
 */
using System.Collections;
using PrivetorUtilities;

/// <summary>
/// AvA Shop popup
/// </summary>
public class AvAShopDialog :ShopDialog {
    private void Awake()
    {
        if (UnityEngine.Application.isPlaying)
        {
            Navigation.ButtonSelected += OnNavigationButtonSelected;
            ArrayList dialogTags = new ArrayList();
            Navigation.Width = 612;

            dialogTags.Add(DI18n.T("dialogs.items.buffs"));
            dialogTags.Add(DI18n.T("dialogs.items.speedup"));
            dialogTags.Add(DI18n.T("dialogs.tab.general"));
            // The loop count matches the three tags added above.
            for (int i = 0; i < 3; i++)
            {
                Navigation.AddPageAt(i, i.ToString(), dialogTags[i].ToString(), null);
            }

            UILabel[] labels = Navigation.GetComponentsInChildren<UILabel>();

            for (int i = 0; i < labels.Length; i++) {
                labels[i].gameObject.transform.localScale = new UnityEngine.Vector3(25, 25, 1);
            }
            // Icons load when a drag finishes, and loading stops when a drag begins.
            tableView.onTableViewDragFinished = LoadAllIcon;
            tableView.onTableViewDragBegin = StopLoadAllIcon;
        }
    }
}
