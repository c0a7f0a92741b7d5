/*
 * Dresses a dragon GameObject with a skin and armor. The constructor makes sure the object has a
 * DragonModel, sets its type and age, and binds four slot children to DragonArmorRequest objects.
 * WearSkin loads body and wing textures through AssetManager and runs the caller's callback only
 * after both have arrived. ArmorDragon stores the armor set in mArmors, which later asynchronous
 * callbacks read to decide whether to add or clear the fire emission texture. Each armor piece is
 * either a texture painted on the slot's own renderer, or a separate model driven by that slot's
 * request.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using PrivetorUtilities;

public class DragonDecorator
{
	/// <summary>
	/// A ModelName equal to this value, or an empty one, marks a texture-only armor drawn on the
	/// slot's built-in renderer instead of a separate model.
	/// </summary>
	const string dragon_model_default = "default";
	
	#region festivalConst
	
	/// <summary>
	/// Texture names ending in these suffixes swap in a material from Resources; for example
	/// "x_8_texture" loads "DragonArmors/Materials/x_8_mat".
	/// </summary>
	const string festival8texture = "_8_texture";
	const string festival9texture = "_9_texture";
	const string festival8material = "_8_mat";
	const string festival9material = "_9_mat";
	const string festivalMaterialRoot = "DragonArmors/Materials/";
	#endregion
	
	/// <summary>
	/// Created in WearSkin only for void dragons; the void-dragon armor callbacks call into it, so
	/// they rely on WearSkin having run first.
	/// </summary>
	private VoidDragonDecorator voidDD;
	
	/// <summary>
	/// Set by the two texture callbacks; CheckSkinLoaded waits until both are true.
	/// </summary>
	private bool bodyLoaded = false;
	private bool wingLoaded = false;
	
	public GameObject helmetSlot = null;
	public GameObject cuirassSlot = null;
	public GameObject bracersSlot = null;
	public GameObject tailGuardSlot = null;
	
	private string helmetName;
	private GameObject helmetModel;
	DragonArmorRequest helmetRequest = new DragonArmorRequest();
	DragonArmorRequest cuirassRequest = new DragonArmorRequest();
	DragonArmorRequest bracersRequest = new DragonArmorRequest();
	DragonArmorRequest tailGuardRequest = new DragonArmorRequest();
	
	
	
	
	/// <summary>
	/// Feeds DragonConstants.DragonAge and LoadDragonTexture; a value of zero turns off armor
	/// through CanBeArmored and the named skin in WearSkin. The constructor overwrites the initial
	/// 100.
	/// </summary>
	private int transformat = 100;
	private GameObject currentModel;
	private DragonModel player;
	/// <summary>
	/// Reuses an existing DragonModel or adds one, and sets type and age before Init. FindArmor
	/// runs last because InitArmor reads currentModel.
	/// </summary>
	public DragonDecorator( GameObject dragonGo, string dragontype, int transform)
{
		currentModel = dragonGo;
		player = currentModel.GetComponent<DragonModel>();
		if (player == null)
		{
			player = currentModel.AddComponent<DragonModel>();
		}
		player.DragonType = dragontype;
		player.Age = DragonConstants.DragonAge(transform);
		player.Init();
		dragonType = dragontype;
		transformat = transform;
		FindArmor();
	}
	
	/// <summary>
	/// Assigned by ArmorDragon even when CanBeArmored is false. Pending load callbacks read
	/// SetArmorWore when they complete, so a later ArmorDragon call changes what they do.
	/// </summary>
	private DragonArmors mArmors;
	
	#region skin
	
	string dragonType = default(string);
	private Action OnSkinComplete;

	/// <summary>
	/// Resets both flags so the callback waits for this call's loads and not for earlier ones.
	/// </summary>
	public void WearSkin(string skin, Action completeCallback = null)
{
		this.OnSkinComplete = completeCallback;
		bodyLoaded = false;
		wingLoaded = false;
		// Only a GreatDragon with a nonzero transformat passes the requested skin on; every other
		// dragon passes string.Empty.
		bool flag100AndGreatDragon = (transformat!=0 && dragonType == "GreatDragon");
		string skinName= flag100AndGreatDragon? skin : string.Empty;
			Action<Texture2D> skinCallback =  delegate(Texture2D obj){
						SetDragonSkinTexture(obj, "_ID01Tex");
						bodyLoaded = true;
						CheckSkinLoaded();
					};
			Action<Texture2D> wingCallback = delegate(Texture2D obj) {
						SetDragonSkinTexture(obj, "_ID02Tex");
						wingLoaded = true;
						CheckSkinLoaded();
					};
			// Without a main renderer neither load starts, so CheckSkinLoaded is never reached
			// from here.
			if(player != null && player.mainRenderer != null)
			{
				AssetManager.Instance.LoadDragonTexture(dragonType, transformat, true ,skinCallback, player, skinName);
				AssetManager.Instance.LoadDragonTexture(dragonType, transformat, false, wingCallback, player, skinName);
			}
			// Matches both "VoidDragon" and "voiddragon".
			if (dragonType == "VoidDragon" || dragonType == "VoidDragon".ToLower())
			{
				voidDD = new VoidDragonDecorator(player,transformat);
				voidDD.WearSkin(OnSkinComplete);
			}
	}
		
		/// <summary>
		/// Runs after each texture arrives; the callback fires on whichever arrives second.
		/// </summary>
		private void CheckSkinLoaded()
		{
			if(bodyLoaded && wingLoaded && OnSkinComplete != null)
			{
				OnSkinComplete();
			}
		}
		/// <summary>
		/// Sets the two-texture shader first, then unloads the previously bound texture only when
		/// its name differs, so reapplying the same texture does not unload it. Scale and offset
		/// are reset to identity.
		/// </summary>
		private void SetDragonSkinTexture(Texture texture, String texturePropertyName)//处理贴图
	{
		if(player != null && player.mainRenderer != null && player.mainRenderer.material != null && texture != null)
		{
			player.mainRenderer.material.shader = Shader.Find("Custom/Diffuse+Selfluminous2tex");//设置材质球的shader
			if (player.mainRenderer.material.HasProperty(texturePropertyName))//判断有没有对应属性
			{
				if (player.mainRenderer.material.GetTexture(texturePropertyName) != null && player.mainRenderer.material.GetTexture(texturePropertyName).name != texture.name)
				{
					AssetManager.Instance.UnloadAsset<Texture2D>(player.mainRenderer.material.GetTexture(texturePropertyName).name, player);//销毁先前的贴图
				}
			}
			player.mainRenderer.material.SetTexture(texturePropertyName, texture);
			player.mainRenderer.material.SetTextureScale(texturePropertyName, Vector2.one);
			player.mainRenderer.material.SetTextureOffset(texturePropertyName, Vector2.zero);
			player.mainRenderer.useLightProbes = true;
	}
	}
	#endregion
	
	/// <summary>
	/// Converts battle-record entries into a DragonArmors set. Unknown armor_type values are
	/// skipped, and a repeated type overwrites the earlier one. Slots with no entry stay null,
	/// which WearDragonArmor treats as hidden.
	/// </summary>
	public void ArmorDragon(List<BattleRecord.ArmorInfo> armors)
	{
		DragonArmors tArmors = new DragonArmors();
		foreach (var a in armors)
		{
			DragonArmor tArmor = new DragonArmor();
			tArmor.armor_type = a.armor_type;
			tArmor.texture_name = a.texture_name;
			tArmor.model_name = a.model_name;
			switch (a.armor_type)
	{
				case "helmet":
					{
						tArmors.helmet = tArmor;
						break;
					}
				case "body":
					{
					tArmors.body = tArmor;
						break;
					}
				case "claw":
					{
					tArmors.claw = tArmor;
						break;
					}
				case "tail":
					{
					tArmors.tail = tArmor;
						break;
					}
			}
		}
		ArmorDragon(tArmors);
	}
	
	/// <summary>
	/// The "shoulder" child holds the bracers and "chest" holds the cuirass. A missing child leaves
	/// the slot null and its request without a renderer.
	/// </summary>
	private void FindArmor()
	{
		Transform slotTransform = currentModel.transform.FindChild("helmet");
		helmetSlot = slotTransform != null ? slotTransform.gameObject : null;
		InitArmor(helmetRequest, helmetSlot);
		
		slotTransform = currentModel.transform.FindChild("shoulder");
		bracersSlot = slotTransform != null ? slotTransform.gameObject : null;
		InitArmor(bracersRequest, bracersSlot);
		
		slotTransform = currentModel.transform.FindChild("chest");
		cuirassSlot = slotTransform != null ? slotTransform.gameObject : null;
		InitArmor(cuirassRequest, cuirassSlot);
		
		slotTransform = currentModel.transform.FindChild("tail");
		tailGuardSlot = slotTransform != null ? slotTransform.gameObject : null;
		InitArmor(tailGuardRequest, tailGuardSlot);
	}
	
	private void InitArmor(DragonArmorRequest armorRequest, GameObject slot)
	{
		armorRequest.dragon = currentModel;
		if (currentModel != null)
			armorRequest.dragonRoot = currentModel.transform;
		if (slot != null && slot.renderer != null)
			armorRequest.renderer = slot.renderer;
	}
	
	/// <summary>
	/// A null armor hides both the slot renderer and the request. A texture-only armor leaves the
	/// slot renderer hidden until WearArmor's load enables it. A model armor keeps the slot
	/// renderer hidden and lets the request show the model.
	/// </summary>
	private void WearDragonArmor(DragonArmor armor, Renderer armorRenderer, DragonArmorRequest armorRequest )
	{
		if (armor == null)
		{
			armorRenderer.enabled = false;
			armorRequest.SetEnabled(false);
			return;
		}
		
		armorRenderer.useLightProbes = true;
		armorRenderer.castShadows = false;
		armorRenderer.receiveShadows = false;
		
		if (armor.ModelName == dragon_model_default || string.IsNullOrEmpty(armor.ModelName))
		{
			armorRenderer.enabled = false;
			armorRequest.SetEnabled(false);
			WearArmor(armor.TextureName, armorRenderer);
		}
		else
			{
			armorRenderer.enabled = false;
			armorRequest.SetEnabled(true);
			armorRequest.WearArmor(armor.ModelName, armor.TextureName, delegate(Renderer r){
			
				if (dragonType == "VoidDragon" || dragonType == "VoidDragon".ToLower())
				{
					voidDD.SetDragonSkinShader(transformat, r);
				}
				Material tbuf = r.material;
				// Materials without this property skip all fire handling.
				if (!tbuf.HasProperty("_emission_tex"))//判断是否支持发光
				{
					return;
				}
				// When armor is worn, the fire texture fills only an empty emission slot and the
				// UV starts scrolling. Otherwise any existing emission texture is unloaded and
				// cleared.
				if (mArmors.SetArmorWore)
				{
					if (r!=null)
						AddUVScroll(r.gameObject);
					AssetManager.Instance.LoadTexture("fire_effect", delegate(Texture2D texture) 
					{
						//fire
						if (tbuf.GetTexture("_emission_tex") == null)
						tbuf.SetTexture("_emission_tex",texture);
					},r,"Dragon/Effects/textures/fire_effect");
				}
				else
				{
					Texture originTexture = tbuf.GetTexture("_emission_tex");
					if (originTexture != null)
					{
						AssetManager.Instance.UnloadAsset<Texture2D>(originTexture.name, r);
					}
					tbuf.SetTexture("_emission_tex", null);
				}
			});
		}
	}
	
	/// <summary>
	/// If _ID01Tex already holds a texture with this name, nothing is reloaded; the renderer is
	/// only re-enabled and the fire state refreshed.
	/// </summary>
	private void WearArmor(string armorName, Renderer renderer)
	{
		Material mat = renderer.material;
		bool hasId1TexProperty = mat.HasProperty("_ID01Tex");
		Texture originTexture = hasId1TexProperty ? mat.GetTexture("_ID01Tex") : null;
		if (originTexture == null || originTexture.name != armorName)
{
			
			if (armorName.EndsWith(festival8texture) || armorName.EndsWith(festival9texture))
			{
				// Keeps the renderer's first non-festival material once, so that a later plain
				// texture can restore it.
				if (!mMaterials.ContainsKey(renderer))
				{
					mMaterials.Add(renderer, renderer.material);
				}
				
				string matName = string.Empty;
				if (armorName.EndsWith(festival8texture))
				{
					matName = armorName.Replace(festival8texture, festival8material);
				}
				if (armorName.EndsWith(festival9texture))
				{
					matName = armorName.Replace(festival9texture, festival9material);
				}
				
				renderer.material = Resources.Load(festivalMaterialRoot + matName, typeof(Material)) as Material;
				mat = renderer.material;
			}
			else
			{
				// Restores the stored material and forgets it, so the next festival swap stores a
				// fresh one.
				if (mMaterials.ContainsKey(renderer))
				{
					renderer.material = mMaterials[renderer];
					mat = renderer.material;
					mMaterials.Remove(renderer);
				}
			}
			AssetManager.Instance.LoadDragonArmor(armorName, delegate(Texture2D tex2D) 
		{
				renderer.enabled = true;
				// The suffix is checked again inside the callback to pick between the festival
				// material's _diffuse_tex and the plain shader path.
				if (armorName.EndsWith(festival8texture) || armorName.EndsWith(festival9texture))
				{
					if (mat.HasProperty("_diffuse_tex"))
					mat.SetTexture("_diffuse_tex", tex2D);
					
					SetFire(mat, renderer);
				}
				else
				{
				// Void-dragon armor textures leave _ID01Tex unset; the shader is handed to voidDD
				// instead.
				if (dragonType == "VoidDragon" || dragonType == "VoidDragon".ToLower())
					{
						voidDD.SetDragonSkinShader(transformat, renderer);
						return;
					}
				mat.shader = Shader.Find("Custom/Diffuse+Selfluminous1tex");
				// With the SD setting the shader LOD is capped at 100.
				if (Utils.UseSdSetting)
					mat.shader.maximumLOD = 100;
				mat.SetTexture("_ID01Tex", tex2D);
				mat.SetTextureScale("_ID01Tex", Vector2.one);
				mat.SetTextureOffset("_ID01Tex", Vector2.zero);
				}	
			}, currentModel);
		}
		else
		{
			if (originTexture != null)
			{
				renderer.enabled = true;
			}
			SetFire(mat, renderer);
		}
	}
	
	/// <summary>
	/// Reuses any UVScroll already present, so repeated calls do not stack components, and switches
	/// the material to the UV-offset shader.
	/// </summary>
	private void AddUVScroll(GameObject go)
	{
		UVScroll uvs = go.GetComponent<UVScroll>();
		if (uvs == null)
		{
			uvs = go.AddComponent<UVScroll>();
		}
		uvs.step=new Vector2(-0.0033f,0.0033f);
		go.renderer.material.shader = Shader.Find("Custom/UV-OFFSET");
	}

	/// <summary>
	/// Applies the same fire rule as the model-armor callback, but for texture-only armor, and
	/// always adds UV scrolling first.
	/// </summary>
	private void SetFire(Material materialProperties, Renderer renderer)
	{
		if (!materialProperties.HasProperty("_emission_tex"))//判断是否支持发光
		{
			return;
		}
		AddUVScroll(renderer.gameObject);
		if (mArmors.SetArmorWore)
		{
			AssetManager.Instance.LoadTexture("fire_effect", delegate(Texture2D texture) 
	{
				//fire
				if (materialProperties.GetTexture("_emission_tex") == null)
			materialProperties.SetTexture("_emission_tex",texture);
			},renderer,"Dragon/Effects/textures/fire_effect");
		}
		else
		{
			Texture originTexture = materialProperties.GetTexture("_emission_tex");
			if (originTexture != null)
			{
				AssetManager.Instance.UnloadAsset<Texture2D>(originTexture.name, renderer);//销毁先前的贴图
			}
			materialProperties.SetTexture("_emission_tex", null);
		}
		return;
	}
	
	private void UnWearArmor(Renderer armorRenderer, DragonArmorRequest armorRequest)
	{
		armorRenderer.enabled = false;
		armorRequest.SetEnabled(false);
	}
	
	/// <summary>
	/// False when there is no model or transformat is zero.
	/// </summary>
	public bool CanBeArmored 
	{
		get{return currentModel != null && transformat != 0;} 
	}
	private Dictionary<Renderer, Material> mMaterials = new Dictionary<Renderer, Material>();
	/// <summary>
	/// Fills the slots in helmet, body, claw, tail order. Each renderer is read straight from its
	/// slot object.
	/// </summary>
	public void ArmorDragon(DragonArmors armors)
	{
		mArmors = armors;

		if (!CanBeArmored)
		{
			return;
		}
		
		WearDragonArmor(armors.helmet, helmetSlot.renderer, helmetRequest);
		WearDragonArmor(armors.body, cuirassSlot.renderer, cuirassRequest);
		WearDragonArmor(armors.claw, bracersSlot.renderer, bracersRequest);
		WearDragonArmor(armors.tail, tailGuardSlot.renderer, tailGuardRequest);
	}
	
	/// <summary>
	/// Hides all four slots whatever CanBeArmored says; mArmors is left unchanged.
	/// </summary>
	public void UnArmorDragon()
	{
		UnWearArmor(helmetSlot.renderer, helmetRequest);
		UnWearArmor(cuirassSlot.renderer, cuirassRequest);
		UnWearArmor(bracersSlot.renderer, bracersRequest);
		UnWearArmor(tailGuardSlot.renderer, tailGuardRequest);
		
	}
	
	/// <summary>
	/// Also covers the "body" child, which is not one of the armor slots.
	/// </summary>
	public void SetMaterialLod(int lod)
	{
		SetMaterialLod("body", lod);
		SetMaterialLod("helmet", lod);
		SetMaterialLod("shoulder", lod);
		SetMaterialLod("chest", lod);
		SetMaterialLod("tail", lod);
	}
	
	private void SetMaterialLod(string childName, int lod)
	{
		Transform child = currentModel.transform.FindChild(childName);
		GameObject go = (child != null) ? child.gameObject : null;
		if (go == null)
		{
			return;
		}
		// Sets the LOD on the shared material's shader, so every renderer using that shader is
		// affected. Missing children are skipped.
		go.renderer.sharedMaterial.shader.maximumLOD = lod;
	}

	private static Dictionary<string, int> cdm;
}
