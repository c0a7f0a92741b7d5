/*
 * Draws a tiled background as one mesh of _CntX by _CntY quads, each covering a 4 by 4 block of
 * map tiles. Init builds the quad topology once with zeroed vertices. Refresh must follow it to
 * place every corner through the given layout, so the quads take on that layout's projection.
 */
using UnityEngine;
using System.Collections.Generic;

public class MapGround : MonoBehaviour {

	private const int _BgWidth=4;

	public int _CntX = 10;

	public int _CntY = 10;

	Mesh _mesh;

	MeshRenderer _render;

	MeshFilter _filter;

	public int XBEGIN;

	public int YBEGIN = -10;

	public Material material;

	public void Init(){
		BuildMesh ();
	}

	void BuildMesh(){
		_mesh=new Mesh();
		_render = gameObject.AddComponent<MeshRenderer> ();
		_filter = gameObject.AddComponent<MeshFilter> ();
		_filter.mesh = _mesh;
		_render.sharedMaterial = material;
		List<Vector2> uvs = new List<Vector2> ();
		// Vertices are ordered with i outer and j inner, four per quad, and this must match the
		// loop in Refresh.
		for (int i = 0; i < _CntX; ++i) {
			for (int j = 0; j < _CntY; ++j) {
				uvs.Add (new Vector2 (0, 0));
				uvs.Add (new Vector2 (1, 0));
				uvs.Add (new Vector2 (1, 1));
				uvs.Add (new Vector2 (0, 1));
			}
		}
		int count = uvs.Count / 4;
		int[] trangles=new int[count*6];
		int index = 0;
		for (int i = 0; i < count; ++i) {
			int n = i * 4;
			trangles [index++] = n;
			trangles [index++] = n + 1;
			trangles [index++] = n + 2;
			trangles [index++] = n;
			trangles [index++] = n + 2;
			trangles [index++] = n + 3;
		}
		_mesh.vertices=new Vector3[uvs.Count];
		_mesh.uv = uvs.ToArray ();
		_mesh.triangles = trangles;
	}

	public void Refresh (MapLayout layout)
	{
		Vector3[] vertices = _mesh.vertices;
		Coord center = layout.Center ();
		// As center.x rises, the offset steps 0, -1, -2, -3 and wraps. For example, center.x = 13
		// with XBEGIN 0 gives startX = -1.
		int startX = XBEGIN - center.x % _BgWidth;
		int startY = YBEGIN - center.y % _BgWidth;
		int index = 0;

		for (int i = 0; i < _CntX; ++i) {
			for (int j = 0; j < _CntY; ++j) {
				int n = index * 4;
				index++;
				// TilePosition returns a Vector4, and the scale in w is dropped on conversion to
				// Vector3.
				vertices [n] = layout.TilePosition(i*_BgWidth+startX,j*_BgWidth+startY);
				vertices [n+1] = layout.TilePosition((i+1)*_BgWidth+startX,j*_BgWidth+startY);
				vertices [n+2] = layout.TilePosition((i+1)*_BgWidth+startX,(j+1)*_BgWidth+startY);
				vertices [n+3] = layout.TilePosition(i*_BgWidth+startX,(j+1)*_BgWidth+startY);
			}
		}
		_mesh.vertices = vertices;
		_mesh.RecalculateBounds ();
	}
}
