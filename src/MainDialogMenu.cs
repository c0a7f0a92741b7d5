using System;
using System.Collections.Generic;
using UnityEngine;

public class MainDialogMenu : UIPanel {

    /** @property VisibleButtons
     * @returns List<Gameobject>
     *          A filtered list of all button Gameobject that are active
     * @set no-op
     * @description A filtered view of buttons.
     */
    private List<GameObject> VisibleButtons {
        get {
            return this.buttons.FindAll( obj => obj.activeSelf );
        }
    }

    /** @property NumButtons
     *  @returns int
     *           The number of buttons managed by the panel, including
     *           buttons that are inactive.
     *  @set no-op
     */
    public int NumButtons {
        get {
            return this.buttons.Count;
        }
    }

    /** @method AddButtonAt
     *  @param index int
     *         The index where to inset button.
     *  @param button GameObject
     *         The button Gameobject to be added.
     *  @return GameObject
     *          Returns button which should be same object as was passed in
     *          by the user.
     *  @description Adds a button at the specified index
     */
    public GameObject AddButtonAt(int index, GameObject button) {
        // Insert accepts 0 through Count, and Count appends. An out-of-range index throws here,
        // before any reparenting, so the panel is left unchanged. Duplicates are not rejected.
        this.buttons.Insert(index, button);
        Transform buttonT = button.transform;

        // hack to preserve local scaling. Setting the parent
        // causes reset local scaling to (1,1,1)
        Vector3 oldScale = buttonT.localScale;
        buttonT.parent = this.transform;
        buttonT.localScale = oldScale;

        this.UpdateButtonsLayout();

        return button;
    }

    /** @method AddButton
     *  @param buton GameObject
     *         The button to be added
     *  @return GameObject
     *          Returns button which should be same object as was passed in
     *          by the user.
     *  @description Adds a button to the end of the menu
     */
    public GameObject AddButton(GameObject button) {
        return this.AddButtonAt(this.NumButtons, button);
    }

    /** @method RemoveButtonAt
     *  @param index int
     *          The index at which to remove the button
     *  @param destroy bool
     *          If true, object will be deleted. If false, out of scope
     *          clients will need to maintain a strong reference.
     *  @return GameObject
     *          Returns the removed button. Useful if destroy is false.
     *  @description Removes button at the specified index. Clients are
     *               responsible for maintain reference to button, if
     *               destroy is false.
     */
    public GameObject RemoveButtonAt(int index, bool destroy=true) {
        GameObject button;
        try {
            button = this.buttons[index];
        }
        catch (ArgumentOutOfRangeException) {
            // The list's indexer throws for index < 0 or index >= Count. This rethrow keeps only
            // the parameter name.
            throw new ArgumentOutOfRangeException("index");
        }

        // The button is dropped from the list before layout runs, so the remaining buttons close
        // the gap. The button itself is detached afterwards.
        this.buttons.RemoveAt(index);
        this.UpdateButtonsLayout();

        Transform buttonT = button.transform;

        // hack to preserve local scaling. Setting the parent
        // causes reset local scaling to (1,1,1)
        Vector3 oldScale = buttonT.localScale;
        buttonT.parent = null;
        buttonT.localScale = oldScale;

        if (destroy) {
            // Unity destroys the object at the end of the frame, so the returned reference then
            // points to a destroyed object.
            UnityEngine.Object.Destroy(button);
        }

        return button;
    }

    /** @method RemoveButton
     *  @param button GameObject
     *          The reference to the button to be removed.
     *          Must be managed by the panel.
     *  @param destroy bool
     *          If true, object will be deleted. If false, out of scope
     *          clients will need to maintain a strong reference.
     *  @return GameObject
     *          Returns the removed button. Useful if destroy is false.
     *  @description Remove the button from the panel and re-positions the
     *               rest of the buttons.
     */
    public GameObject RemoveButton(GameObject button, bool destroy=true) {

        int index;
        try {
            index = this.GetButtonIndex(button);
        }
        catch (ArgumentException) {
            throw new ArgumentException("button not found", "button");
        }

        // IndexOf returns -1 rather than throwing when the button is absent, so this check is what
        // reports a missing button.
        if (index < 0) {
            throw new ArgumentException("button not found", "button");
        }

        return this.RemoveButtonAt(index, destroy);
    }

    /** @method GetButtonAt
     *  @param index int
     *         The index at which to retrieve the button
     *  @return GameObject
     *          The reference to the button at index
     *  @description Get the button at the given index
     */
    public GameObject GetButtonAt(int index) {
        GameObject button;
        try {
            button = this.buttons[index];
        }
        catch (ArgumentOutOfRangeException) {
            throw new ArgumentOutOfRangeException("index");
        }
        return button;
    }

    /** @method GetButtonIndex
     *  @param button GameObject
     *          The button to get the index of.
     *  @return int
     *          The index of the button
     *  @description Get the index of the specified button
     */
    public int GetButtonIndex(GameObject button) {
        int index;
        try {
            // When a button was added twice, this finds the first occurrence.
            index = this.buttons.IndexOf(button);
        }
        catch (ArgumentException) {
            throw new ArgumentException("button not found", "button");
        }

        return index;
    }

    /** @method ContainsButton
     *  @param button GamObject
     *         The button to check for
     *  @return bool
     *          True if button is managed by the menu, false if not
     *  @description Determines wheather a given button is managed by the menu
     */
    public bool ContainsButton(GameObject button) {
        return this.buttons.Contains(button);
    }

    private void UpdateButtonsLayout() {
        // Inactive buttons are skipped but keep their slot in the list. Within this class, layout
        // is recomputed only by adding, removing or setting spacing or alignment, so toggling a
        // button's active state alone moves nothing.
        for (int i = 0; i < VisibleButtons.Count; i++) {
            Transform buttonT = VisibleButtons[i].transform;

            // y and z are always reset to 0, so buttons share a single row.
            Vector3 pos = new Vector3();
            if (this.LeftAlign) {
                // Each visible button is placed relative to the one before it, which this same
                // pass has already moved, so buttons must be handled in list order. Left align
                // puts the first button's left edge at the panel origin. For example, with the
                // button's own min.x at -20, the previous button's right edge at 50 and spacing 1,
                // pos.x = 20 + 50 + 1 = 71, so this button's left edge sits at 71.
                pos.x = -(NGUIMath.CalculateRelativeWidgetBounds(buttonT).min.x);
                if (i > 0) {
                    pos.x += NGUIMath.CalculateRelativeWidgetBounds(transform, VisibleButtons[i - 1].transform, false).max.x + this.ButtonsSpacing;
                }
            }
            else {
                // Right align mirrors this. The first button's right edge sits at the origin and
                // later buttons extend toward negative x, each one spacing left of the previous
                // button's left edge.
                pos.x = -(NGUIMath.CalculateRelativeWidgetBounds(buttonT).max.x);
                if (i > 0) {
                    pos.x += NGUIMath.CalculateRelativeWidgetBounds(transform, VisibleButtons[i - 1].transform, false).min.x - this.buttonSpacing;
                }
            }

            buttonT.localPosition = pos;
        }
    }

    /** @property ButtonsSpacing
     *  @returns float
     *           The current spacing between buttons
     *  @set float
     *       The new spacing between buttons
     *  @description All buttons will be redistributed with the new spacing.
     */
    public float ButtonsSpacing {
        get {
            return this.buttonSpacing;
        }
        set {
            this.buttonSpacing = value;
            this.UpdateButtonsLayout();
        }
    }

    /** @property LeftAlign
     *  @returns bool
     *           Returns whether left align enabled.
     *  @set bool
     *       Enables or disables LeftAlign
     *  @description If enabled, buttons will be left aligned at the 
     *               left most point of the panel. Otherwise buttons
     *               will be right aligned to the right most point of the
     *               panel.
     */
    public bool LeftAlign {
        get {
            return this.leftAlign;
        }
        set {
            this.leftAlign = value;
            this.UpdateButtonsLayout();
        }
    }

    private List<GameObject> buttons = new List<GameObject>();
    private float buttonSpacing = 1.0f;
    private bool leftAlign = true;
}
