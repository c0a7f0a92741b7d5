/*
 * A tappable world boss map unit. OnClickUnit adds the renderer to a fade effect shared by all
 * units and plays a tap sound. Update advances the effect each frame, and once it finishes, the
 * click is reported to the home by object name. The texture is loaded asynchronously by type and
 * level and released on destroy.
 */
using UnityEngine;

public class WorldBossUnit : MonoBehaviour
{
    public MeshRenderer render;
    /// <summary>
    /// Static, so every unit adds its renderer to the same FadeInAndOut instance.
    /// </summary>
    protected static FadeInAndOut hitEffect;

    bool isHitted;
    WorldBossHome home;

    public void SetHome (WorldBossHome home)
    {
        this.home = home;
    }

    public void LoadTexture (string type, int level)
    {
        AssetManager.Instance.GetMapTileTexture (type, level, (Texture2D texture) => {
            if (texture)
            {
                render.material.mainTexture = texture;
            }
            return;
        }, gameObject);
    }

    void Update ()
    {
        if (hitEffect != null && isHitted)
        {
            hitEffect.Update ();
            if (hitEffect.finished ())
            {
                isHitted = false;
                if(home != null)
                {
                    home.OnClickUnit(gameObject.name);
                }
                                
            }
        }
    }

    protected virtual void AddHitEffect ()
    {
        if (hitEffect == null)
        {
            hitEffect = new FadeInAndOut ();
        }
        hitEffect.addGameObject (render.gameObject);
    }

    public void OnClickUnit ()
    {
        isHitted = true;
        AddHitEffect ();
        SoundManager.Instance.PlaySound ("SFX/on_tap");
    }

    void OnDestroy ()
    {
        if (render != null && render.sharedMaterial.mainTexture != null)
        {
            AssetManager.Instance.UnloadBuilding (render.sharedMaterial.mainTexture.name, this);
        }
        if (hitEffect != null && isHitted)
        {
            isHitted = false;
        }
    }
}
