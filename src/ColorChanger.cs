/*
 * Animates one flat color over the whole mesh each frame: three sine waves at different rates
 * drive red, green and blue, offset by distance from the world origin plus a per-instance random
 * phase.
 */
using UnityEngine;

public class ColorChanger : MonoBehaviour {

	private Mesh mesh;
	private Color[] meshColors;

	private float random;

	public float scale = 1.0f;

	public float alpha = 1.0f;
	// Use this for initialization
	void Start () {
		mesh = GetComponent<MeshFilter>().mesh;
		meshColors = new Color[mesh.vertices.Length];

		// A random phase in [0,10] keeps copies at the same distance from pulsing in sync.
		random = Random.Range(0.0f,10.0f);
	}
	
	// Update is called once per frame
	void Update () {

				
		float magnitude = transform.position.magnitude/3.0f + random;
				
		float depth = Mathf.Abs(Mathf.Sin(scale*Time.timeSinceLevelLoad+magnitude));
		float depth2 = Mathf.Abs(Mathf.Sin(scale*Time.timeSinceLevelLoad*0.45f+magnitude));
		float depth3 = Mathf.Abs(Mathf.Sin(scale*Time.timeSinceLevelLoad*1.2f+magnitude));

		for (int i = 0; i < meshColors.Length; i++) {

			
			
				Color cl = new Color(depth,depth2,depth3,alpha);
			 	
			 	meshColors[i] = cl;
		}
				
		mesh.colors = meshColors;
	}
}
