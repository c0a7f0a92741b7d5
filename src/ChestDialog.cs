/*
 * Wraps a PopupDialog behind a chest-opening animation. The popup gets its content at once but
 * stays hidden until the OpenBoxAnimation calls its handler; the popup is then shown and opened
 * again. Close, Content, Title and the three events all forward to the same Popup, so Popup must
 * be assigned before anything subscribes or opens. On one Android phone type, Awake removes the
 * chest textures and some animation components.
 */
using System;
using UnityEngine;

public class ChestDialog : BasicDialog
{
    public OpenBoxAnimation ChestAnimation;
    public PopupDialog Popup;
    public UITexture box;
    public UITexture cover;
    public UITexture halo;
    public UITexture light0;
    public UITexture light1;

    /// <summary>
    /// Subscribing here attaches the handler to Popup itself; this dialog stores nothing.
    /// </summary>
    public override event EventHandler CloseButtonClicked { add { Popup.CloseButtonClicked += value; } remove { Popup.CloseButtonClicked -= value; } }
    public override event EventHandler OpeningComplete { add { Popup.OpeningComplete += value; } remove { Popup.OpeningComplete -= value; } }
    public override event EventHandler ClosingComplete { add { Popup.ClosingComplete += value; } remove { Popup.ClosingComplete -= value; } }

    void Awake()
    {
        // light0 and light1 both load the same "light" file.
        LoadChestTexture(cover, "UITextures/npc/", "cover");
        LoadChestTexture(halo, "UITextures/npc/", "halo");
        LoadChestTexture(light0, "UITextures/npc/", "light");
        LoadChestTexture(light1, "UITextures/npc/", "light");

        string androidPhone = NativeCaller.GetAndroidPhoneType();
        // For this one model string the chest art is removed: the five UITexture objects are
        // destroyed and their fields cleared, the first UIPanel and UISlicedSprite found under the
        // animation are destroyed, and a full collection is forced.
        if (!string.IsNullOrEmpty(androidPhone) && androidPhone.Equals("SM-T210R"))
        {
            Destroy(box.gameObject);
            Destroy(cover.gameObject);
            Destroy(halo.gameObject);
            Destroy(light0.gameObject);
            Destroy(light1.gameObject);

            box = null;
            cover = null;
            halo = null;
            light0 = null;
            light1 = null;

            UIPanel AnimPanel = ChestAnimation.gameObject.GetComponentInChildren<UIPanel>();
            if (AnimPanel != null)
            {
                AnimPanel.Refresh();
                Destroy(AnimPanel);
                AnimPanel = null;
            }
            UISlicedSprite haloSprite = ChestAnimation.gameObject.GetComponentInChildren<UISlicedSprite>();
            if (haloSprite != null)
            {
                Destroy(haloSprite);
                haloSprite = null;
            }
            System.GC.Collect();
        }
    }

    private void LoadChestTexture(UITexture uiTex, string path, string fileName)
    {
        // The callback only assigns a texture that converts to true, so a missing texture leaves
        // uiTex unchanged. The last argument joins folder and name, e.g. "UITextures/npc/" +
        // "cover" gives "UITextures/npc/cover".
        AssetManager.Instance.LoadTexture(fileName, (tex) =>
        {
            if (tex)
            {
                uiTex.mainTexture = tex;
            }
        }, uiTex, path + fileName);
    }

    void OnDestroy()
    {
        bool isDestroyOwnAssets = true;

        string androidPhone = NativeCaller.GetAndroidPhoneType();
        if (!string.IsNullOrEmpty(androidPhone) && androidPhone.Equals("SM-T210R"))
            isDestroyOwnAssets = false;

        if (isDestroyOwnAssets)
        {

        }
    }

    public override void Open(GameObject content, object data = null, bool goBack = false)
    {
        Popup.DialogParams = new PopupDialog.DialogParameters
        {
            Transition = PopupDialog.TransitionTypeValue.POP
        };
        // The popup receives its content now and is then deactivated, so nothing shows while the
        // chest animation plays.
        Popup.Open(content, data, goBack);

        SetPopupActive(false);
        ChestAnimation.OnOpenDialogHandler = () =>
            {
                SetPopupActive(true);
                Popup.Open();
				// The handler is declared as null first so the lambda can refer to itself and
				// unsubscribe after its first call; without that, every later opening would shift
				// the animation again.
				EventHandler onPopUpOpenComplete = null;
				onPopUpOpenComplete = (object sender, EventArgs e) =>
				{
					Popup.OpeningComplete -= onPopUpOpenComplete;
					ChestAnimation.transform.localPosition += new Vector3(9000f, 0f, 0f);
				};
				Popup.OpeningComplete += onPopUpOpenComplete;
            };

        // Play the chest opening sound
        SoundManager.Instance.PlaySound("SFX/chest_open");
    }

    protected void SetPopupActive(bool active)
    {
        Popup.gameObject.SetActive(active);
    }

    public override void Close()
    {
        Popup.Close();
    }

    public override GameObject Content { get { return Popup.Content; } }
    public override string Title { get { return Popup.Title; } set { Popup.Title = value; } }
}
