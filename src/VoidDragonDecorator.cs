/*
 * Restyles a dragon's materials for one level. WearSkin looks up the rows for the constructor's
 * level and applies them to the main renderer. For adults it also styles three more renderers and
 * requests a matching effect prefab, and it finishes by invoking the completion callback. Shader
 * rows hold twelve values and additive rows hold five. A level with no key makes the dictionary
 * lookup throw KeyNotFoundException. The public SetDragonSkinShader overload needs no player and
 * clamps levels above 7.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class VoidDragonDecorator
{
    /// <summary>
    /// SetShader reads each row as rim RGBA, inner RGBA, inner color power, rim power, alpha power
    /// and overall power. Levels 0 and 4 share values, and there is no key 1.
    /// </summary>
    public Dictionary<int, float[]> dragonPar = new Dictionary<int, float[]>()
    {
        {0, new[] {0.529f,0.883f,1,1,0.301f,0.48f,1,1,0.446f,3.571f,1.142f,0.892f}},
        {2, new[] {1f,1f,1f,1f,0.419f,0.419f,0.419f,1f,0.535f,0.714f,0.857f,0.535f}},
        {3, new[] {0.826f,1f,0.706f,1f,0f,1f,0.214f,1f,0.517f,1.607f,1f,0.535f}},
        {4, new[] {0.529f,0.883f,1,1,0.301f,0.48f,1,1,0.446f,3.571f,1.142f,0.892f}},
        {5, new[] {0.965f,0.64f,1,1,0.383f,0.14f,1,1,0.571f,2.767f,0.714f,0.892f}},
        {6, new[] {1,0.447f,0.022f,1,1,0.495f,0.221f,1,0.482f,4.553f,1.428f,1.071f}},
        {7, new[] {1,0.4f,0.331f,1,1,0.062f,0f,1,0.535f,2.053f,1.857f,2.5f}}
    };
		
		/// <summary>
		/// Same twelve-value layout as dragonPar, applied to player.gutouRenderer for adults. Its
		/// keys run from 2 to 7 only.
		/// </summary>
		private Dictionary<int, float[]> gutouPar = new Dictionary<int, float[]>()
    {
        {2, new[] {1f,1f,1f,1f,1,1f,1,1,1,1.339f,0,0.892f}},
        {3, new[] {1f,1f,1f,1f,0.25f,1,0.255f,1,1,1.339f,0,1.071f}},
        {4, new[] {1f,1f,1f,1f,0.434f,0.766f,1,1,1,1.339f,0,1.071f}},
        {5, new[] {1f,1f,1f,1f,0.836f,0.257f,1,1,1,1.339f,0,1.071f}},
        {6, new[] {1f,1f,1f,1f,1f,0.742f,0.066f,1,0.803f,1.696f,1f,1.071f}},
        {7, new[] {1f,1f,1f,1f,1,0.132f,0.132f,1,0.803f,1.696f,1f,1.071f}}
    };
		
		/// <summary>
		/// Each row is tint RGBA followed by the _InvFade factor.
		/// </summary>
		private Dictionary<int, float[]> planePar = new Dictionary<int, float[]>()
    {
        {2, new[] {0.728f,0.728f,0.728f,1,1}},
        {3, new[] {0.51f,1f,0.228f,1,1}},
        {4, new[] {0.176f,0.455f,1,0.875f,1}},
        {5, new[] {0.865f,0.39f,1,0.875f,1}},
        {6, new[] {1,0.752f,0.309f,0.725f,1}},
        {7, new[] {1,0.301f,0.316f,1,1}}
    };
		
    /// <summary>
    /// The level key used for all three tables and for the effect asset name.
    /// </summary>
    private int transformat;
		
    private DragonModel player;
    private Action OnSkinComplete;
    /// <summary>
    /// transform is a level key, not a Transform.
    /// </summary>
    public VoidDragonDecorator(DragonModel dragonModel, int transform)
	    {
	        player = dragonModel;
	        transformat = transform;
	    }
		
		public VoidDragonDecorator()
		{
			
		}

    /// <summary>
    /// The callback runs at the end through CheckSkinLoaded, right after LoadEffect has only issued
    /// its request. Whether the effect is in place by then depends on AssetManager.
    /// </summary>
    public void WearSkin(Action completeCallback = null)
    {
        OnSkinComplete = completeCallback;
        SetDragonSkinShader(dragonPar[transformat]);
        if (player.Age == "Adult")
        {
            SetDragonSkinShader(gutouPar[transformat], player.gutouRenderer);
            SetDragonQIUShader(planePar[transformat], player.planeRenderer);
            SetDragonQIUShader(planePar[transformat], player.qiuRenderer);
            LoadEffect();
        }
        CheckSkinLoaded();
    }

    private void CheckSkinLoaded()
    {
        if (OnSkinComplete != null)
        {
            OnSkinComplete();
        }
    }

    /// <summary>
    /// Falls back to player.mainRenderer when the given renderer or its material is missing. If
    /// neither is available, nothing changes.
    /// </summary>
    private void SetDragonSkinShader(float[] par, Renderer renderer = null)
    {
        if (renderer != null && renderer.material)
        {
            SetShader(par, renderer);
            return;
        }
        if (player && player.mainRenderer && player.mainRenderer.material)
        {
            SetShader(par, player.mainRenderer);
        }
    }
		
		/// <summary>
		/// Levels above 7 become 7. Level 1 and negative levels have no row and throw. Unlike the
		/// private overload, this needs a non-null renderer and has no fallback.
		/// </summary>
		public void SetDragonSkinShader(int transformat, Renderer renderer)
		{
			if(transformat>7)
			{
				transformat = 7;
			}
			float[] par = dragonPar[transformat];
			if(renderer.material)
			{
				SetShader(par,renderer);
			}
		}
		
		/// <summary>
		/// Writes par[0] to par[11] into the shader properties in a fixed order, so each row needs
		/// at least twelve entries.
		/// </summary>
		private void SetShader(float[] par,Renderer renderer )
		    {
		        var renderer1 = renderer;
		        Material material = renderer1.material;
		        material.shader = Shader.Find("CGwell FX/Falloff Alpha");
		        material.SetColor("_RimColor", new Color(par[0], par[1], par[2], par[3]));
		        material.SetColor("_InnerColor", new Color(par[4], par[5], par[6], par[7]));
		        material.SetFloat("_InnerColorPower", par[8]);
		        material.SetFloat("_RimPower", par[9]);
		        material.SetFloat("_AlphaPower", par[10]);
		        material.SetFloat("_AllPower", par[11]);
		    }

    /// <summary>
    /// par[0] to par[3] set the tint, and par[4] sets the soft-particle fade. Renderers without a
    /// material are skipped.
    /// </summary>
    private void SetDragonQIUShader(float[] par, Renderer renderer)
    {
        if (renderer.material)
        {
            var material = renderer.material;
            material.shader = Shader.Find("Particles/Additive");
            material.SetColor("_TintColor", new Color(par[0], par[1], par[2], par[3]));
            material.SetFloat("_InvFade", par[4]);
        }
    }

    /// <summary>
    /// Builds a lower-cased id from the dragon type, the age name for the level and the effect
    /// name. The callback parents the instance to the player 0.5 units up with rotation and scale
    /// reset, and matches the player's layer.
    /// </summary>
    private void LoadEffect()
    {
        String assetId = player.DragonType + "_"
                         + DragonConstants.DragonAge(transformat) + "_effect_" + GetEffectName(transformat);

        AssetManager.Instance.LoadDragonEffect(
            assetId.ToLower(),
            (GameObject obj) =>
                {
                    GameObject go = UnityEngine.Object.Instantiate(obj) as GameObject;
                    go.transform.parent = player.transform;
                    go.transform.localPosition = new Vector3(0, .5f, 0);
                    go.transform.localRotation = Quaternion.identity;
                    go.transform.localScale = Vector3.one;
                    NGUITools.SetLayer(go, player.gameObject.layer);
                },
            player,
            player.DragonType);
    }

    /// <summary>
    /// Levels 2-3, 4-5 and 6-7 share a name. Any other level returns null, which the concatenation
    /// in LoadEffect turns into an empty suffix.
    /// </summary>
    private string GetEffectName(int transformat)
    {
        String name = null;
        switch (transformat)
        {
            case 2:
            case 3:
                name = "chengse";
                break;
            case 4:
            case 5:
                name = "zise";
                break;
            case 6:
            case 7:
                name = "hongse";
                break;
        }
        return name;
    }
}
