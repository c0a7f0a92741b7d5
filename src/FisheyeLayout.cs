/*
 * Bends the slanted tile grid into a perspective view. A position is taken relative to the camera,
 * its depth is tilted by a fixed angle and divided by an eye distance, and the result is shifted
 * back. Rows past the waterline shrink toward it, and rows before it grow.
 */
using UnityEngine;

public class FisheyeLayout : SlantLayout {
	float waterline = 400;
	float eyedis = 1000;
	float angle = 0.52359879f;

	float angleSin,angleCos;

	public FisheyeLayout(Camera camera):base(camera) {
		var width = 224;
		
		tileStepX.Set(width, 0, width * 0.5f);
		tileStepY.Set(width, 0, -width * 0.5f);
		
		_tilesCntX = 15;
		_tilesCntY = 15;

		// The sine and cosine are cached once here, and Perspect reads these cached values instead
		// of its angle argument.
		angleSin=Mathf.Sin(angle);
		angleCos=Mathf.Cos(angle);
	}
	void Perspect (float inputx, float inputy, float originy, 
		            float eyedis, float angle, out float outx, out float outy,out float scale)
	{
		// With the 30-degree angle, dy = 200 gives z = 100 and scale = 1000 / 1100 ≈ 0.91. The
		// clamp keeps scale positive and at least 0.001 when z nears -eyedis.
		float dy=(inputy-originy);
		float z = angleSin * dy;
		float y= angleCos * dy;
		float x = inputx;
		scale = eyedis / (z + eyedis);
		scale=Mathf.Max(0.001f,Mathf.Abs(scale));
		x = x * scale;
		y = y * scale;
		outx = x;
		outy = originy+y;
	}

	public override Vector4 TilePosition (int x, int y)
	{
		var groundPosition = GroundPosition ();
		var cameraPosition = _camera.transform.localPosition;
		var v = (Vector3)(base.TilePosition (x, y));
		var vv = v + groundPosition - cameraPosition;
		float tx, ty;
		float scale;
		Perspect (vv.x,
		               vv.z,
		               waterline,
		               eyedis,
		               angle,
		               out tx,
		               out ty,
		               out scale
		               );
		
		// The w component carries the perspective scale.
		var r = new Vector4 (tx - groundPosition.x + cameraPosition.x,
		                    v.y,
		                    ty - groundPosition.z + cameraPosition.z,
		                    scale);
		return r;
	}

	public override Vector3 World2Local (Vector3 position)
	{
		var v = position - _camera.transform.localPosition;
		float tx, ty;
		float scale;
		Perspect (v.x,
		          v.z,
		          waterline,
		          eyedis,
		          angle,
		          out tx,
		          out ty,
		          out scale
		          );
		Vector3 r = new Vector3 (tx, 0, ty)+
			_camera.transform.localPosition-
				GroundPosition ();
		return r;
	}
}
