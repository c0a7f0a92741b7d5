/*
 * Puts one armor piece, a skinned mesh model plus a texture, onto a dragon skeleton. WearArmor
 * records the requested names as pending and starts two AssetManager loads. OnLoadModel and
 * OnLoadTexture keep a result only if its name still matches the pending request, and unload it
 * otherwise. LoadComplete attaches the armor once both parts have arrived: it rebinds the armor's
 * bones to same-path transforms under dragonRoot, sets the texture, and WearComplete promotes the
 * pending pair to current. Dropped assets are unloaded by name, and SetEnabled(false) drops both
 * the current and the pending armor.
 */
using System;
using UnityEngine;
using System.Text;

public class DragonArmorRequest
{
	/// <summary>
	/// GetCompletePath stops climbing at the bone with this name, so bone paths start from it.
	/// </summary>
	private const string rootBoneName = "Bip01";
	private const string pathSlash = "/";

	public GameObject dragon;
	public Transform dragonRoot;
	public Renderer renderer;

	private GameObject _newModel;
	private Texture _newTexture;

	private GameObject _currModel;
	private Texture _currTexture;

	/// <summary>
	/// While false, loads that arrive are unloaded instead of used.
	/// </summary>
	private bool _enabled = true;

	private string _newModelName = string.Empty;
	private string _newTextureName = string.Empty;

	private string _currModelName = string.Empty;
	private string _currTextureName = string.Empty;

	private Action<Renderer> completeCallBack;

	private GameObject Dragon
	{
		get{ return dragon;}
	}

	private GameObject CurrModel
	{
		get{ return _currModel; }
	}

	public void SetEnabled(bool enabled)
	{
		_enabled = enabled;
		if (!_enabled)
		{
			UnWearCurrArmor();
			UnWearNewArmor();
		}
	}

	public void WearArmor(string modelName, string textureName, Action<Renderer> complete = null)
	{
        if (Dragon == null)
        {
            return;
        }
		
        // Cancels any pending request first. That empties the pending names, so the second check
        // below matches only when modelName or textureName is empty.
        UnWearNewArmor();
	
		// Matching both names counts as already worn and the load is skipped; complete is given
		// the worn renderer.
		if (modelName == _currModelName && textureName == _currTextureName)
		{
            // complete runs only when a worn model with a SkinnedMeshRenderer exists.
            if( CurrModel != null ){
                SkinnedMeshRenderer skinnedMeshRenderer = CurrModel.GetComponentInChildren<SkinnedMeshRenderer>();
                if (complete != null && skinnedMeshRenderer != null)
                {
                    complete.Invoke(skinnedMeshRenderer);
                }
            }
			return;
		}
		if (modelName == _newModelName || textureName == _newTextureName)
		{
            if( CurrModel != null ){
                SkinnedMeshRenderer skinnedMeshRenderer = CurrModel.GetComponentInChildren<SkinnedMeshRenderer>();
                if (complete != null && skinnedMeshRenderer != null)
                {
                    complete.Invoke(skinnedMeshRenderer);
                }
            }
			return;
		}

		// Only the latest request's callback is kept; an earlier one is replaced.
		completeCallBack = complete;
		_newModelName = modelName;
		_newTextureName = textureName;
		AssetManager.Instance.LoadDragonArmorModel(modelName, OnLoadModel, dragon);
		AssetManager.Instance.LoadDragonArmorTexture(textureName, OnLoadTexture, dragon);
	}

	/// <summary>
	/// Destroys the worn instance and unloads its assets under the recorded names, then resets
	/// those names.
	/// </summary>
	private void UnWearCurrArmor()
	{
		if (_currModel)
		{
			GameObject.Destroy(_currModel);
			_currModel = null;
			AssetManager.Instance.UnloadDragonArmorModel(_currModelName, dragon);
		}

		if (_currTexture)
		{
			_currTexture = null;
			AssetManager.Instance.UnloadDragonArmorTexture(_currTextureName, dragon);
		}

		_currModelName = string.Empty;
		_currTextureName = string.Empty;
	}

	private void UnWearNewArmor()
	{
		if (_newModel)
		{
			GameObject.Destroy(_newModel);
			_newModel = null;
			AssetManager.Instance.UnloadDragonArmorModel(_newModelName, dragon);
		}
		
		if (_newTexture)
		{
			_newTexture = null;
			AssetManager.Instance.UnloadDragonArmorTexture(_newTextureName, dragon);
		}
		
		_newModelName = string.Empty;
		_newTextureName = string.Empty;
	}
	
	/// <summary>
	/// The name check drops stale results. For example, if A is requested and then B, A's model
	/// arrives with a name that is not B and is unloaded.
	/// </summary>
	private void OnLoadModel(UnityEngine.Object obj)
	{
		if (obj == null)
		{
			return;
		}

		if (_enabled)
		{
			if (obj.name == _newModelName)
			{
				// Only the copy is attached; the loaded asset stays referenced until the matching
				// unload.
				_newModel = UnityEngine.Object.Instantiate(obj) as GameObject;
				LoadComplete();
			}
			else
			{
				AssetManager.Instance.UnloadDragonArmorModel(obj.name, dragon);
			}
		}
		else
		{
			AssetManager.Instance.UnloadDragonArmorModel(obj.name, dragon);
		}
	}
	
	private void OnLoadTexture(UnityEngine.Object obj)
	{
		if (obj == null)
		{
			return;
		}
		
		if (_enabled)
		{
			if (obj.name == _newTextureName)
			{
				_newTexture = obj as Texture;
				LoadComplete();
			}
			else
			{
				AssetManager.Instance.UnloadDragonArmorTexture(obj.name, dragon);
			}
		}
		else
		{
			AssetManager.Instance.UnloadDragonArmorTexture(obj.name, dragon);
		}
	}

	/// <summary>
	/// Called after each arrival; the body runs only when both model and texture are present.
	/// </summary>
	private void LoadComplete()
	{
		if (_newModel && _newTexture)
		{
			SkinnedMeshRenderer skin = _newModel.GetComponentInChildren<SkinnedMeshRenderer>();
			if (skin == null)
			{
				// With no skinned renderer the pair stays pending and is never worn.
				return;
			}
			skin.castShadows = false;
			skin.receiveShadows = false;
            if(dragonRoot == null){
                Debuger.LogWarning("error dragon root null");
                return;
            }

			// The old armor is removed only now, so it stays visible while the new piece loads.
			UnWearCurrArmor();

			_newModel.transform.parent = dragonRoot;
			// Takes the dragon root's layer so the armor renders under the same layer rules as the
			// dragon.
			skin.gameObject.layer = dragonRoot.gameObject.layer;
			
			// Each armor bone is swapped for the dragon transform at the same path, for example
			// "Bip01/Spine/Neck". Paths not found under dragonRoot become null bones.
			SetupBonesPath(skin, dragonRoot);

			string path = GetCompletePath(skin.rootBone);
			Transform rt = dragonRoot.Find(path);
			if (rt != null)
			{
				// The armor's own root bone is parented to the matching dragon bone with an
				// identity local pose.
				skin.rootBone.parent = rt;
				skin.rootBone.localPosition = Vector3.zero;
				skin.rootBone.localRotation = Quaternion.identity;
				skin.rootBone.localScale = Vector3.one;
			}

			// This shader reads its texture from "_diffuse_tex"; any other shader receives it as
			// mainTexture.
			if (skin.material.shader.name == "Custom/UV-OFFSET")
			{
				skin.material.SetTexture("_diffuse_tex", _newTexture);
			}
			else
			{
				skin.material.mainTexture = _newTexture;
			}

            if (completeCallBack != null)
                completeCallBack(skin);

            WearComplete();
		}
		
	}

	private void WearComplete()
	{
		_currModelName = _newModelName;
		_currTextureName = _newTextureName;
		_currModel = _newModel;
		_currTexture = _newTexture;
		
		_newModelName = string.Empty;
		_newTextureName = string.Empty;
		
		_newModel = null;
		_newTexture = null;
	}

	private void BindEffect()
	{
	
	}

	/// <summary>
	/// Builds the path upward from t. For Neck under Bip01/Spine, the result is "Bip01/Spine/Neck".
	/// With no "Bip01" ancestor, it climbs to the top and the path begins with "/".
	/// </summary>
	private string GetCompletePath(Transform t)
	{
		Transform tt = t;
		StringBuilder builder = new StringBuilder();

		while (tt)
		{
			builder.Insert(0, tt.name);
			if (tt.name != rootBoneName)
			{
				builder.Insert(0, pathSlash);
			}
			else
			{
				break;
			}
			tt = tt.parent;
		}

		return builder.ToString();
	}
	
	private void SetupBonesPath(SkinnedMeshRenderer skinnedMeshRenderer, Transform rootTransform)
	{
		int index = 0;
		string[] tempBonesInfo = new string[skinnedMeshRenderer.bones.Length];

		foreach (Transform boneTransform in skinnedMeshRenderer.bones)
		{
			tempBonesInfo[index++] = GetCompletePath(boneTransform);
		}

		SetupBones(skinnedMeshRenderer, rootTransform, tempBonesInfo);
	}
	
	/// <summary>
	/// Keeps the order of bonesInfo, which SetupBonesPath built in the renderer's bone order, so
	/// bone weights still index the right transforms.
	/// </summary>
	private void SetupBones(SkinnedMeshRenderer skinnedMeshRenderer, Transform rootTransform, string[] bonesInfo)
	{
		Transform[] tempBonesInfo = new Transform[bonesInfo.Length];
		
		int i = 0;
		foreach (var item in bonesInfo)
		{
			tempBonesInfo[i++] = rootTransform.Find(item);
		}
		
		skinnedMeshRenderer.bones = tempBonesInfo;
	}

}
