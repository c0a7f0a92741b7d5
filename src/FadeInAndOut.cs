/*
 * Plays a short highlight by swapping in "Mobile/FadeState" materials and driving their
 * specularFactor up and back down over a fixed count of Update calls, then restoring the saved
 * materials. A single game object takes priority over the renderer list in each Update, while wall
 * sprites sharing one material are handled on top of either. All targets share one counter and
 * factor; finished and wallFinished report when each target has been restored.
 */
using UnityEngine;
using System.Collections.Generic;
public class FadeInAndOut
{
    private float g_specularFactor;        //金属度    
    private float g_fadeInSpeed;           //0-1淡入速度
    private float g_fadeOutSpeed;          //1-0淡出速度
    private int g_fadeInTime;            //正向保持计数
    private int g_fadeOutTime;
    private int g_count;
    private GameObject g_gameObject;           //当前游戏对象    
    private Material oldMaterial;          //旧材质 

    Material m_material;                //淡入淡出材质
    List<Renderer> g_renderers = new List<Renderer>();
    List<Material> oldMaterials = new List<Material>();
    
    private Material wallSharedMaterial = null;
    private Material wallFadeOutMaterial = null;
    private SpriteRenderer[] wallRenderers = null;
    public FadeInAndOut() 
    {

        g_specularFactor = 0f;
        // With the defaults, frames 1-9 raise the factor by 0.1 each and frames 10-19 lower it by
        // 0.09 each back to zero, then at frame 20 materials are restored.
        g_fadeInTime = 10;
        g_fadeOutTime = 20;
        g_fadeInSpeed = 1f / g_fadeInTime;
        // The fall speed spreads the rise of (g_fadeInTime - 1) steps over the remaining steps so
        // the factor ends back at zero; this needs g_fadeOutTime above g_fadeInTime.
        g_fadeOutSpeed = g_fadeInSpeed * (g_fadeInTime - 1) / (g_fadeOutTime - g_fadeInTime);
        g_count = 0;
        // Used by the single-object path only; each addGameObject copies that object's texture
        // into it.
        m_material = new Material(Shader.Find("Mobile/FadeState"));
    }

    public float specularFactor
    {
        set
        {
            g_specularFactor = value;
        }
    }

    /// <summary>
    /// Setting either speed on its own means rise and fall no longer cancel, though each run still
    /// ends by forcing the factor to 0.
    /// </summary>
    public float fadeInSpeed
    {
        set
        {
            g_fadeInSpeed = value;
        }
    }

    public float fadeOutSpeed
    {
        set
        {
            g_fadeOutSpeed = value;
        }
    }
    /// <summary>
    /// Renderers with a particle system are left alone; each other renderer gets its own FadeState
    /// material carrying its main texture, and its prior material is saved at the same index in
    /// oldMaterials for Update to restore.
    /// </summary>
    public void setRenderers(Renderer[] renderers)
    {
        g_renderers.Clear();
        oldMaterials.Clear();
        foreach (Renderer rend in renderers)
        {
            if (rend.particleSystem == null)
            {
                g_renderers.Add(rend);
            }
        }

        for (int i = 0; i < g_renderers.Count; i++)
        {
            oldMaterials.Add(g_renderers[i].material);
            Material tmp = new Material(Shader.Find("Mobile/FadeState"));
            if(g_renderers[i].material != null && g_renderers[i].material.HasProperty("_MainTex"))
            {
                tmp.mainTexture = g_renderers[i].material.mainTexture;
            }
            g_renderers[i].material = tmp;
        }

    }
    public void addGameObject(GameObject _obj)
    {
        // A second object is ignored while one is fading; the first must finish or be cleared by
        // UpdateMaterial.
        if (g_gameObject == null)
        {
            g_gameObject = _obj;//当前游戏对象   
            if (g_gameObject.renderer != null)
            {
                oldMaterial = g_gameObject.renderer.material;    //旧材质   
                if (oldMaterial.HasProperty("_MainTex"))
                {
                    m_material.mainTexture = oldMaterial.mainTexture;
                }
                g_gameObject.renderer.material = m_material; //替换材质   
            }

        }
    }

    /// <summary>
    /// Ends the single-object fade early, restoring its material and zeroing factor and counter;
    /// the renderer list is untouched.
    /// </summary>
    public void UpdateMaterial()
    {
        if (g_gameObject)
        {
            g_specularFactor = 0f;
            if (g_gameObject.renderer != null)
            {
                g_gameObject.renderer.material = oldMaterial;//复原材质   
            }
            g_gameObject = null;
            g_count = 0;
        }
    }

    public void Update()
    {
        if (g_gameObject)
        {

            effectFadeInThenOut();

            // Below g_fadeOutTime the current factor is pushed to the material; on reaching it the
            // material is restored and the run ends.
            if (g_count < g_fadeOutTime)
            {
                if (g_gameObject.renderer != null && g_gameObject.renderer.material != null)
                {
                    g_gameObject.renderer.material.SetFloat("specularFactor", g_specularFactor); //改变金属度   
                }
            }
            else
            {
                g_specularFactor = 0f;
                if (g_gameObject.renderer != null)
                {
                    g_gameObject.renderer.material = oldMaterial;//复原材质 
                }
                g_gameObject = null;
                g_count = 0;

            }

        }
        else
        {
            // This branch also runs with an empty list, so the shared counter still advances and
            // wraps back to 0 at g_fadeOutTime.
            effectFadeInThenOut();
            if (g_count < g_fadeOutTime)
            {
                for (int i = g_renderers.Count - 1; i >= 0; i--)
                {
                    if(g_renderers[i] != null && g_renderers[i].material != null)
                    {
                        g_renderers[i].material.SetFloat("specularFactor", g_specularFactor); //改变金属度  
                    }
                    else
                    {
                        Debuger.LogError("the renderer is null : " + i + " when set");
                    }
                }
            }
            else
            {
                g_specularFactor = 0f;
                for (int i = g_renderers.Count - 1; i >= 0; i--)
                {
                    if (g_renderers[i] != null)
                    {
                        // The renderer's current fade material is destroyed before the saved one
                        // returns; oldMaterials lines up with g_renderers by index.
                        Object.Destroy(g_renderers[i].sharedMaterial);
                        g_renderers[i].material = oldMaterials[i];
                    }
                    else
                    {
                        Debuger.LogError("the renderer is null : " + i + " when reset");
                    }
                }
                g_renderers.Clear();
                oldMaterials.Clear();
                g_count = 0;
            }
        }

        if (wallSharedMaterial)
        {
            // A second advance of the same counter: while walls fade, each Update moves the count
            // two steps, here and in the branch above.
            effectFadeInThenOut();
            if (g_count < g_fadeOutTime)
            {
                if (wallFadeOutMaterial != null)
                {
                    wallFadeOutMaterial.SetFloat("specularFactor", g_specularFactor); //改变金属度   
                }
            }
            else
            {
                g_specularFactor = 0.0f;
                g_count = 0;
                ResetWalls();
            }
        }
    }

    public bool finished()
    {
        return g_gameObject == null && g_renderers.Count == 0;
    }


    public bool wallFinished()
    {
        return wallSharedMaterial == null;
    }

    /// <summary>
    /// At g_fadeOutTime or beyond nothing changes; callers detect that count and restore materials.
    /// </summary>
    private void effectFadeInThenOut()
    {
        g_count++;
        if (g_count < g_fadeInTime)
        {
            g_specularFactor += g_fadeInSpeed;
        }
        else if (g_count >= g_fadeInTime && g_count < g_fadeOutTime)
        {
            g_specularFactor -= g_fadeOutSpeed;
        }
    }

    /// <summary>
    /// All sprites share one fade material, and only the first sprite's shared material is
    /// remembered, so ResetWalls gives that one back to all of them.
    /// </summary>
    public void SetRenderersForWall(SpriteRenderer[] renderers)
    {
        wallRenderers = renderers;
        if (wallFadeOutMaterial == null)
        {
            wallFadeOutMaterial = new Material(Shader.Find("Mobile/FadeState"));
        }

        for (int i = 0; i < renderers.Length; ++i)
        {
            if (wallSharedMaterial == null)
            {
                wallSharedMaterial = renderers[i].sharedMaterial;
            }
            renderers[i].sharedMaterial = wallFadeOutMaterial;
        }
    }

    private void ResetWalls()
    {
        if(wallRenderers == null)
        {
            return;
        }
        for (int i = 0; i < wallRenderers.Length; ++i)
        {
            if (wallRenderers[i] != null)
            {
                wallRenderers[i].sharedMaterial = wallSharedMaterial;
            }
        }
        // Clearing wallSharedMaterial stops the wall branch in Update and makes wallFinished true.
        wallRenderers = null;
        wallSharedMaterial = null;
    }
}
