/*
 * Builds a tab strip for UIPageDataContainer pages. Each added page gets an active clone of
 * ButtonTemplate1, inserted at the page's index and reporting clicks through ButtonSelected with
 * the index and page ID. DrawLayout splits Width, less twice OFFSET, evenly among the buttons and
 * sets their sprites, positions, colliders and separator lines; it runs again after every add,
 * remove and Width change. OpenPageAt checks the opened button, hides the separators next to it
 * and shows inactive backgrounds on the other tabs. During play, Awake deactivates both templates
 * so only the clones show.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ButtonsListNavigation : UIPageDataContainer {
    public const int BG_WIDTH = 612;
    public const int TOTAL_WIDTH = 640;

    public UICheckbox ButtonTemplate0;
    public UICheckbox ButtonTemplate1;

    private float width;
    [UnityEngine.SerializeField]
    public bool haveCorner = true;
    [UnityEngine.HideInInspector]
    public int OFFSET = 2;
    [UnityEngine.HideInInspector]
    public int BG_HEIGHT = 50;
    public int BG_OFFSET = 14;

    private List<UICheckbox> buttons = new List<UICheckbox>();

    public string TableDown0 = "tab_down0";
    public string TableDown1 = "tab_down1";

    #region Event declarations
    public class EventArgs : System.EventArgs {
        private int selectedButtonIndex;
        private string selectedButtonID;

        public EventArgs(int selectedButtonIndex, string selectedButtonID)
        {
            this.selectedButtonIndex = selectedButtonIndex;
            this.selectedButtonID = selectedButtonID;
        }

        public int SelectedButtonIndex
        {
            get { return selectedButtonIndex; }
        }

        public string SelectedButtonID
        {
            get { return selectedButtonID; }
        }
    }

    // Event declaration
    public event EventHandler<EventArgs> ButtonSelected;
    #endregion

    public UICheckbox GetButtonAt(int index) {
        // NumPages comes from the base container; AddPageAt and RemovePageAt keep buttons at the
        // same count and order.
        if (index < 0 || index >= NumPages) {
            throw new ArgumentOutOfRangeException("index");
        }

        return buttons[index];
    }


    // MonoBehaviour methods
    public void Awake()
    {
        // Runs only in play mode, so the templates stay visible while editing.
        if (Application.isPlaying)
        {
            InitLayout();
        }
    }

    protected float ButtonXOffset {
        get {
            return this.ButtonTemplate1.transform.localPosition.x;
        }
    }

    // Implementation methods
    private void InitLayout() {
        // Hide the template objects, the list will use copies of these templates to initialize children. (see function AddPageAt)
        HideComponent(ButtonTemplate0);
        HideComponent(ButtonTemplate1);
    }

    private void HideComponent(MonoBehaviour component) {
        component.gameObject.SetActive(false);
    }

    protected virtual void OverrideCheckSpritePos(Transform transform)
    {

    }

    private void DrawLayout()
    {
        // Example: width 612, OFFSET 2 and four pages give (612-4)/4 = 152 per button. With no
        // pages the loop below never runs.
        var w = (width - OFFSET * 2) / NumPages;// width of each button

        // The first and last tabs use the corner sprite when haveCorner is set; tabs in between
        // always use TableDown1.
        var t0 = haveCorner ? TableDown0 : TableDown1;
        var t1 = TableDown1;

        for (int i = 0; i < NumPages; i++)
        {

            UICheckbox button = buttons[i];
            var buttonAsNavigation = button as NavigationListButton;
            if (i == 0)
            {
                buttonAsNavigation.checkSprite.spriteName = t0;
                buttonAsNavigation.checkSprite.transform.localEulerAngles = new Vector3(0, 0, 0);
                buttonAsNavigation.ShowLine(true);
            }
            else if (i == NumPages - 1)
            {
                buttonAsNavigation.checkSprite.spriteName = t0;
                // The last tab's sprite is turned 180 degrees about y so its corner mirrors the
                // first tab's. It shows no trailing separator.
                buttonAsNavigation.checkSprite.transform.localEulerAngles = new Vector3(0, 180, 0);
                buttonAsNavigation.ShowLine(false);
            }
            else
            {
                buttonAsNavigation.checkSprite.spriteName = t1;
                buttonAsNavigation.ShowLine(true);
            }
            if (buttonAsNavigation != null)
            {
                buttonAsNavigation.Width = w;

                var boxCollider = buttonAsNavigation.collider as BoxCollider;
                var size = boxCollider.size;
                // Collider height is fixed at 70 whatever the sprite size.
                size.y = 70;
                boxCollider.size = size;
            }
            else
            {
                // Buttons that are not NavigationListButton are sized by scaling their sprites and
                // collider directly.
                SetButtonWidth(button, w);

                var lab = button.GetComponentsInChildren<UILabel>(true)[0];
                var labT = lab.transform;
                OverrideLabelPos(labT);
            }

            // x = OFFSET + BG_OFFSET + i*w; for example, i=2 and w=152 give 2+14+304 = 320. y
            // centres the check sprite in BG_HEIGHT: a sprite scale of 40 gives -(50-40)/2 = -5.
            button.transform.localPosition = new Vector3(OFFSET + BG_OFFSET + i * w, -(BG_HEIGHT - button.checkSprite.transform.localScale.y) / 2, 0);

            var checkSpriteLocalPosition = button.checkSprite.transform.localPosition;
            // Moves the check sprite half its scaled size right and down from the button origin;
            // subclasses can then adjust it in OverrideCheckSpritePos.
            checkSpriteLocalPosition.x = button.checkSprite.transform.localScale.x / 2;
            checkSpriteLocalPosition.y = -button.checkSprite.transform.localScale.y / 2;
            button.checkSprite.transform.localPosition = checkSpriteLocalPosition;

            OverrideCheckSpritePos(button.checkSprite.transform);

            if (buttonAsNavigation != null && buttonAsNavigation.inactiveBackground != null)
            {
                // The inactive background takes the same position as the check sprite and gets the
                // same override hook.
                buttonAsNavigation.inactiveBackground.transform.localPosition = checkSpriteLocalPosition;
                OverrideCheckSpritePos(buttonAsNavigation.inactiveBackground.transform);
            }

            var t = buttonAsNavigation.line.transform;
            var lpos = t.localPosition;
            // Places the separator at the sprite's right edge less OFFSET and makes it 2 units
            // wide.
            lpos.x = button.checkSprite.transform.localScale.x - OFFSET;
            t.localPosition = lpos;

            var scale = t.localScale;
            scale.x = 2;
            t.localScale = scale;


            if (buttonAsNavigation.line1 != null)
            {
                // line1 reuses the separator's position and scale, drawn at z -1 with a 3 by 55
                // scale.
                lpos.y = 2;
                lpos.z = -1;
                scale.x = 3;
                scale.y = 55;
                buttonAsNavigation.line1.transform.localPosition = lpos;
                buttonAsNavigation.line1.transform.localScale = scale;
            }
        }
    }

    /// <summary>
    /// Hides every line1, then shows the ones around the opened tab: its own for the first tab, the
    /// previous tab's for the last, and both for a middle tab.
    /// </summary>
    private void ShowLine1(int index, NavigationListButton buttonAsNavigation)
    {
        if (buttonAsNavigation.line1 != null)
        {
            for (int i = 0; i < NumPages; i++)
            {
                var b = buttons[i] as NavigationListButton;
                b.line1.gameObject.SetActive(false);
            }
            if (index == 0)
            {
                buttonAsNavigation.line1.gameObject.SetActive(true);
            }
            else if (index == NumPages - 1)
            {
                (buttons[index - 1] as NavigationListButton).line1.gameObject.SetActive(true);
            }
            else
            {
                (buttons[index - 1] as NavigationListButton).line1.gameObject.SetActive(true);
                buttonAsNavigation.line1.gameObject.SetActive(true);
            }
        }

    }

    private static void SetButtonWidth(UICheckbox button, float width) {
        // Half the width is used as the x centre of the collider and label, so both sit in the
        // middle of sprites scaled to the full width.
        var w0 = width / 2;

        var ss = button.GetComponentsInChildren<UISprite>();
        foreach (var s in ss) {
            var t = s.transform;
            var span = t.localScale;
            span.x = width;
            t.localScale = span;
        }

        var boxCollider = button.collider as BoxCollider;
        var size = boxCollider.size;
        size.x = width;
        size.y = 70;
        boxCollider.size = size;

        var center = boxCollider.center;
        center.x = w0;
        boxCollider.center = center;

        var label = button.GetComponentsInChildren<UILabel>(true)[0];
        var labelT = label.transform;
        var labelLocalPosition = labelT.localPosition;
        labelLocalPosition.x = w0;
        labelT.localPosition = labelLocalPosition;
    }

    protected virtual void OverrideLabelPos(Transform transform)
    {
    }

    private void OnButtonClicked(GameObject target) {
        // IndexOf gives -1 if the clicked object's checkbox is not in the list.
        var index = buttons.IndexOf(target.GetComponent<UICheckbox>());

        if (ButtonSelected != null) {
            ButtonSelected(this, new ButtonsListNavigation.EventArgs(index, pages[index].ID));
        }
    }

    public override void AddPageAt(int index, string id, String title = null, GameObject content = null) {
        // A title is required because it becomes the button label's text.
        if (title == null)
        {
            throw new ArgumentNullException("title");
        }

        base.AddPageAt(index, id, title, content);

        var button = Instantiate(this.ButtonTemplate1) as UICheckbox;
        button.gameObject.SetActive(true);

        // Move button to child of the list, keeping its scale
        var t = button.transform;
        // Setting transform.parent keeps the world transform, which changes the local scale, so
        // the template's local scale is put back afterward.
        var localScale = t.localScale;

        t.parent = transform;

        t.localScale = localScale;

        var label = button.GetComponentsInChildren<UILabel>(true)[0];
        label.text = title;

        // grantee the local vertical position
        var lt = label.transform;
        var lpos = lt.localPosition;
        // Centres the label vertically on the check sprite, matching the y placement in
        // DrawLayout.
        lpos.y = -(button as NavigationListButton).checkSprite.transform.localScale.y / 2;
        lt.localPosition = lpos;

        button.isChecked = false;
        // Sharing this transform as radioButtonRoot makes all tabs one radio group.
        button.radioButtonRoot = transform;
        // Inserted at the same index as the base page, so button and page indices stay matched.
        buttons.Insert(index, button);

        var listener = button.gameObject.AddComponent<UIButtonMessage>();
        listener.target = gameObject;
        listener.functionName = "OnButtonClicked";
        // Each click sends OnButtonClicked to this object, which raises ButtonSelected.
        listener.trigger = UIButtonMessage.Trigger.OnClick;

        DrawLayout();
    }

    public override void RemovePageAt(int index)
    {
        // The base page is removed first, then its button is destroyed and the remaining tabs are
        // laid out again.
        base.RemovePageAt(index);

        var button = buttons[index].gameObject;
        buttons.RemoveAt(index);

        Destroy(button);
        DrawLayout();
    }

    public override void OpenPageAt(int index, object data = null)
    {
        base.OpenPageAt(index, data);

        // Resets every tab to unchecked with its separator shown, before the opened tab is
        // checked.
        foreach (var button in buttons) {
            SetButtonCheckedStatus(button, false);
            var n = button as NavigationListButton;
            if (n != null)
            {
                n.ShowLine(true);
            }
        }
        SetButtonCheckedStatus(buttons[index], true);

        var buttonAsNavigation = buttons[index] as NavigationListButton;
        if (buttonAsNavigation != null)
        {
            // Hides the separators on both sides of the opened tab; the last tab's separator is
            // always hidden.
            if (index == 0)
            {
                buttonAsNavigation.ShowLine(false);
            }
            else
            {
                (buttons[index] as NavigationListButton).ShowLine(false);
                (buttons[index - 1] as NavigationListButton).ShowLine(false);
            }
            (buttons[buttons.Count - 1] as NavigationListButton).ShowLine(false);

            ShowLine1(index, buttonAsNavigation);
        }

        // Every tab shows its inactive background except the opened one, which is hidden just
        // after.
        for (int i = 0; i < NumPages; i++)
        {
            var button = buttons[i];
            var b = button as NavigationListButton;
            if (b.inactiveBackground != null)
            {
                b.inactiveBackground.gameObject.SetActive(true);
            }
        }
        if (buttonAsNavigation.inactiveBackground != null)
        {
            buttonAsNavigation.inactiveBackground.gameObject.SetActive(false);
        }
    }

    private static void SetButtonCheckedStatus(UICheckbox button, bool isChecked) {
        var n = button as NavigationListButton;
        if (n != null)
        {
            n.isChecked = isChecked;
        }
        else
        {
            button.isChecked = isChecked;
        }
    }

    public float Width {
        get {
            return width;
        }
        // Changing the width redraws the whole layout at once.
        set {
            this.width = value;
            DrawLayout();
        }
    }
}
