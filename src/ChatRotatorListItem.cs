/*
 * Shows one rotator entry: it keeps the VO, sets its text and loads the icon by a name built from
 * img_file.
 */
using UnityEngine;

public class ChatRotatorListItem : MonoBehaviour 
{
	public UITexture icon;
	public UILabel detail;
	
	public ChatRotatorItemVO Value;
	
	public void UpdateData(ChatRotatorItemVO critemVO)
	{
		this.Value = critemVO;
		
		detail.text = critemVO.detail;

		AssetManager.Instance.LoadTexture("cr_"+critemVO.img_file, delegate(Texture2D tex)
        {
			if (tex)
			{
				icon.mainTexture = tex;
			}
        },icon,"UITextures/chat_rotator/cr_"+critemVO.img_file);
	}
}
