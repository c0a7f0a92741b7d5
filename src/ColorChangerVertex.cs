/*
 * Colors each mesh vertex every frame from three sine waves of time at rates 1, 0.45 and 1.2, each
 * shifted by the vertex's distance from the mesh origin, so color bands ripple outward.
 */
using UnityEngine;

public class ColorChangerVertex : MonoBehaviour {

	private Mesh mesh;
	private Color[] meshColors;
	// Use this for initialization
	void Start () {
		mesh = GetComponent<MeshFilter>().mesh;
		meshColors = new Color[mesh.vertices.Length];
	}
	
	// Update is called once per frame
	void Update () {

		for (int i = 0; i < meshColors.Length; i++) {

				
				float magnitude = mesh.vertices[i].magnitude;
				
				float depth = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad+magnitude));
				float depth2 = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*0.45f+magnitude));
				float depth3 = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad*1.2f+magnitude));

				Color cl = new Color(depth,depth2,depth3);
			 
			 	meshColors[i] = cl;
		}
				
		mesh.colors = meshColors;
	}
}
