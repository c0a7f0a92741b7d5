/*
 * Replaces the UITexture's material with the Mobile/FadeState shader and pushes specFactor to its
 * specularFactor property every frame, so changing the field animates the highlight.
 */
using UnityEngine;

public class HighlightChest : MonoBehaviour
{
    public float specFactor;

    private UITexture obj;
	// Use this for initialization
	void Start () 
    {
        specFactor = 0.0f;
        obj = this.gameObject.GetComponent<UITexture>();
        // The current texture is kept and reassigned after the swap so the new material shows the
        // same image.
        Texture orgTex = obj.mainTexture;
        obj.material = new Material(Shader.Find("Mobile/FadeState"));
        obj.mainTexture = orgTex;
        obj.material.SetFloat("specularFactor", specFactor);
		
		obj.MarkAsChanged();
	}
	
	// Update is called once per frame
	void Update () 
    {
	    obj.material.SetFloat("specularFactor", specFactor);
		obj.MarkAsChanged();
	}
}
