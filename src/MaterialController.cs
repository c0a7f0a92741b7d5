/*
 * Animates two shader floats on this object's material: the fractional part of elapsed seconds,
 * and elapsed seconds clamped to the resolve range, both set to their minimums in Start.
 */
using UnityEngine;

public class MaterialController : MonoBehaviour {
	
	public float mUVOffsetMin = 0.0f;
	public float mUVOffsetMax = 1.0f;
	public float mResolveMin = 0.0f;
	public float mResolveMax = 1.0f;
	
	private const string mParam_UVTimeFrac = "_UVTimeFrac";
	private const string mParam_resolveTimeFrac = "_resolveTimeFrac";
	
	private float mStartTime = 0.0f;
	
	private Material mMaterial = null;
	
	void Start () {
		mStartTime = Time.time;
		MeshRenderer renderComponent = transform.GetComponent<MeshRenderer>();
		if(renderComponent != null)
		{
			// Reading .material gives this renderer its own material instance, so other objects
			// sharing the material are unaffected.
			mMaterial = renderComponent.material;
			if(mMaterial != null)
			{
				mMaterial.SetFloat(mParam_UVTimeFrac, mUVOffsetMin);
				mMaterial.SetFloat(mParam_resolveTimeFrac,mResolveMin);
			}
		}
	}
	
	void Update () {
		if(mMaterial != null)
		{
			float totalPassedS = Time.time - mStartTime;
			// For example, 2.75 s gives 0.75, and the value wraps back to 0 at each whole second.
			float fPart = totalPassedS - Mathf.Floor(totalPassedS);
			mMaterial.SetFloat(mParam_UVTimeFrac, fPart);
			float clamped = Mathf.Clamp(totalPassedS, mResolveMin, mResolveMax);
			mMaterial.SetFloat(mParam_resolveTimeFrac, clamped);
		}
	}
}
