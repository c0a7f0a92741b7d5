using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Shows one picture of a TexturePacker atlas on the renderer of its object (the tiles of the AvA
/// map). An atlas is a texture and a TextAsset of the same resource path in TexturePacker's JSON
/// (hash) form: {"frames": {"name": {"frame": {"x", "y", "w", "h"}}}, "meta": {"size": {"w", "h"}}}.
/// </summary>
public class TPHelper : MonoBehaviour
{
	public class Atlas
	{
		public Texture2D texture;
		public float width;
		public float height;
		public Dictionary<string, Rect> frames = new Dictionary<string, Rect>();

		public bool hasTexture(string name)
		{
			return frames.ContainsKey(name);
		}

		public static Atlas Load(string path)
		{
			Atlas atlas = new Atlas();
			atlas.texture = Resources.Load<Texture2D>(path);
			TextAsset data = Resources.Load<TextAsset>(path);
			if (data == null)
			{
				return atlas;
			}
			JObject json = JObject.Parse(data.text);
			JToken size = json.SelectToken("meta.size");
			atlas.width = size != null ? (float)size["w"] : 1f;
			atlas.height = size != null ? (float)size["h"] : 1f;
			JObject frames = json["frames"] as JObject;
			if (frames != null)
			{
				foreach (KeyValuePair<string, JToken> frame in frames)
				{
					JToken rect = frame.Value["frame"];
					// Frame names may carry the file extension of the packed picture.
					string name = System.IO.Path.GetFileNameWithoutExtension(frame.Key);
					atlas.frames[name] = new Rect((float)rect["x"], (float)rect["y"], (float)rect["w"], (float)rect["h"]);
				}
			}
			return atlas;
		}
	}

	public class MeshTexture
	{
		public Atlas TextureAtlas = new Atlas();
	}

	public string atlasPath = string.Empty;
	public MeshTexture meshTexture = new MeshTexture();

	public void SwitchAtlas(string path)
	{
		atlasPath = path;
		meshTexture.TextureAtlas = Atlas.Load(path);
	}

	/// <summary>
	/// Maps the renderer's texture onto the named picture of the atlas. TexturePacker counts y from
	/// the top, textures from the bottom.
	/// </summary>
	public void OnTextureChange(string name)
	{
		Atlas atlas = meshTexture.TextureAtlas;
		Rect frame;
		if (!atlas.frames.TryGetValue(name, out frame) || renderer == null)
		{
			return;
		}
		Material material = renderer.material;
		material.mainTexture = atlas.texture;
		material.mainTextureScale = new Vector2(frame.width / atlas.width, frame.height / atlas.height);
		material.mainTextureOffset = new Vector2(frame.x / atlas.width, 1f - (frame.y + frame.height) / atlas.height);
	}
}
