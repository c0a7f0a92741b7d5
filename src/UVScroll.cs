/*
 * Each frame, adds step to a Custom/UV-OFFSET material's _uv_offset, wrapped into 0 to 1.
 */
using UnityEngine;

public class UVScroll : MonoBehaviour {
	
	public Vector2 step = Vector2.zero;
	
	private Vector2 offset = new Vector2(-1f/300f,1f/300f);
	
	// Update is called once per frame
	void Update () {
		if(gameObject.renderer != null && gameObject.renderer.material != null){
			Material mat = gameObject.renderer.material;
			if(mat.shader != null && mat.shader.name == "Custom/UV-OFFSET"){
				offset += step;
				// Subtracting the floor keeps only the fraction, e.g. -0.25 becomes 0.75.
				offset.x -= Mathf.Floor(offset.x);
				offset.y -= Mathf.Floor(offset.y);
				mat.SetVector("_uv_offset", new Vector4(offset.x, offset.y));
			}
		}
	}
}
