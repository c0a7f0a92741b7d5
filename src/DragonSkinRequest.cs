/*
 * Swaps the body and wing textures on a dragon's renderer using two slots: a pending pair that
 * WearSkin requests asynchronously through AssetManager, and a worn pair already on the material.
 * OnLoadBody and OnLoadWing keep a loaded texture only while skins are enabled and its name
 * matches the pending name, and unload anything else. When the wing arrives and the body is
 * already held, LoadComplete unloads the worn pair, puts the pending pair on the shared material
 * and moves it into the worn slot.
 */
using UnityEngine;

public class DragonSkinRequest
{
	private Texture _newBody;

	private Texture _newWing;
	
	private Texture _currBody;

	private Texture _currWing;

	private bool _enabled = true;

	private string _newBodyName = string.Empty;

	private string _newWingName = string.Empty;

	private string _currBodyName = string.Empty;

	private string _currWingName = string.Empty;

	public DragonModel dragonModel;
	
	/// <summary>
	/// Disabling unloads both the worn and any pending textures, and later load callbacks then
	/// unload whatever they receive.
	/// </summary>
	public void SetSkinEnabled( bool enabled )
	{
		_enabled = enabled;
		if ( !_enabled )
		{
			UnWearCurrSkin();
			UnWearNewSkin();
		}
	}
	
	public void WearSkin ( string bodyName, string wingName, string dragonType, int transformat, bool injured, Object player )
	{
		UnWearNewSkin();
		// An injured dragon uses the hurt variant, so body "red" becomes "red_hurt"; the callbacks
		// match against these suffixed names.
		string newBodyName = injured ? bodyName + "_hurt" : bodyName;
		string newWingName = injured ? wingName + "_hurt" : wingName;
		if ( newBodyName == _newBodyName && newWingName == _newWingName )
			return;
		// Asking for the pair that is already worn requests nothing.
		if ( newBodyName == _currBodyName && newWingName == _currWingName )
			return;
		_newBodyName = newBodyName;
		_newWingName = newWingName;
		AssetManager.Instance.LoadDragonSkinTexture( dragonType, transformat, true, injured, OnLoadBody, player, _newBodyName);
		AssetManager.Instance.LoadDragonSkinTexture( dragonType, transformat, false, injured, OnLoadWing, player, _newWingName);
	}

	private void UnWearCurrSkin ()
	{
		if( _currBody )
		{
			// If the material shows a texture whose name differs from the worn body's, that
			// texture is unloaded as well, with dragonModel as the owner.
			if( dragonModel != null && dragonModel.mainRenderer.sharedMaterials[0].mainTexture && dragonModel.mainRenderer.sharedMaterials[0].mainTexture.name != _currBody.name )
			{
				AssetManager.Instance.UnloadAsset<Texture2D>(dragonModel.mainRenderer.sharedMaterials[0].mainTexture.name, dragonModel);
			}
			_currBody = null;
			AssetManager.Instance.UnloadAsset<Texture>(_currBodyName, dragonModel);			
		}

		if( _currWing )
		{
			if( dragonModel != null && dragonModel.mainRenderer.sharedMaterials[1].mainTexture && dragonModel.mainRenderer.sharedMaterials[1].mainTexture.name != _currWing.name )
			{
				AssetManager.Instance.UnloadAsset<Texture2D>(dragonModel.mainRenderer.sharedMaterials[1].mainTexture.name, dragonModel);
			}
			_currWing = null;
			AssetManager.Instance.UnloadAsset<Texture>(_currWingName, dragonModel);			
		}
		_currBodyName = string.Empty;
		_currWingName = string.Empty;
	}

	private void UnWearNewSkin()
	{
		if( _newBody )
		{
			_newBody = null;
			AssetManager.Instance.UnloadAsset<Texture>(_newBodyName, dragonModel);			
		}
		if( _newWing )
		{
			_newWing = null;
			AssetManager.Instance.UnloadAsset<Texture>(_newWingName, dragonModel);			
		}
		_newBodyName = string.Empty;
		_newWingName = string.Empty;
	}
	
	private void OnLoadBody( Object obj )
	{
		if (obj == null) {
			return;
		}
		if( _enabled ) {
			// A name that does not match belongs to a request that has since been replaced, so the
			// texture is unloaded instead of kept.
			if( obj.name == _newBodyName ) {
				_newBody = obj as Texture;
			} else {
				AssetManager.Instance.UnloadAsset<Texture>(obj.name, dragonModel);
			}
		} else {
			AssetManager.Instance.UnloadAsset<Texture>(obj.name, dragonModel);
		}
	}

	private void OnLoadWing( Object obj )
	{
		if (obj == null) {
			return;
		}
		if( _enabled ) {
			if( obj.name == _newWingName ) {
				_newWing = obj as Texture;
				// Applying is tried only from the wing callback, and it goes ahead only if the
				// body is already held.
				LoadComplete();
			} else {
				AssetManager.Instance.UnloadAsset<Texture>(obj.name, dragonModel);
			}
		} else {
			AssetManager.Instance.UnloadAsset<Texture>(obj.name, dragonModel);
		}
	}

	private void LoadComplete()
	{
		if( _newBody && _newWing )
		{
			UnWearCurrSkin();
			if( dragonModel != null ) {
				// The two-texture shader is set first; the body then goes to _ID01Tex and the wing
				// to _ID02Tex, with scale reset to one and offset to zero.
				dragonModel.mainRenderer.sharedMaterial.shader = Shader.Find( "Custom/Diffuse+Selfluminous2tex" );
				dragonModel.mainRenderer.sharedMaterial.SetTexture( "_ID01Tex", _newBody );
				dragonModel.mainRenderer.sharedMaterial.SetTexture( "_ID02Tex", _newWing );
				dragonModel.mainRenderer.sharedMaterial.SetTextureScale( "_ID01Tex", Vector2.one );
				dragonModel.mainRenderer.sharedMaterial.SetTextureOffset( "_ID01Tex", Vector2.zero );
				dragonModel.mainRenderer.sharedMaterial.SetTextureScale( "_ID02Tex", Vector2.one );
				dragonModel.mainRenderer.sharedMaterial.SetTextureOffset( "_ID02Tex", Vector2.zero );
			}
			// The pending pair is promoted even when dragonModel is null.
			WearSkinComplete();
		}
	}
	
	private void WearSkinComplete()
	{
		_currBodyName = _newBodyName;
		_currWingName = _newWingName;
		_currBody = _newBody;
		_currWing = _newWing;
		_newBodyName = string.Empty;
		_newWingName = string.Empty;
		_newBody = null;
		_newWing = null;
	}
}
