/*
 * Write-only setters change a cloud's texture, vertex alpha and size.
 */
using UnityEngine;

public class Cloud : MonoBehaviour {
	public MeshRenderer piece;
	
	public TweenPosition tween;
	
	// Update is called once per frame
	void Update () {
	}
	
	public Texture texture{
		set {
			// sharedMaterial is changed, so every renderer using this material changes too.
			piece.sharedMaterial.mainTexture = value;
		}
	}
	
	public float Alpha{
		set{
			MeshFilter filter = piece.GetComponent< MeshFilter >();
			Mesh mesh = filter.mesh;
			Color[] colors = new Color[mesh.vertices.Length];
			for(int i = 0; i < colors.Length; ++i)
			{
				Color c = Color.white;
				c.a = value;
				colors[i] = c;
			}
			mesh.colors = colors;
		}
	}
	
	public float Size{
		set{
			// Only x and z scale; y stays 1.
			this.transform.localScale = new Vector3(value, 1f, value);
		}
	}
	
	public void Reset(float delay){
	}
}
