/*
 * List row showing one ServerMergeProxy.UserInfoVO. Setting Data casts the object and fills the
 * name, level, power, last-login and realm labels. While the checkbox is checked the background is
 * tinted with highlight, and unchecking restores the colour captured in Awake. OnCheck raises
 * checkHandler with null args.
 */
using UnityEngine;
using System;
using PrivetorUtilities;
using Debug = Debuger;

public class UserInfoItem : ListItem
{
	public static string TypeName = "UserInfoItem";
	
    public UILabel name;
    public UILabel level;
    public UILabel power;
    public UILabel ll;
    public UILabel servername;
	
    public UICheckbox cbxSettings;
    public UISprite bg;
    public Color normal;
    public Color highlight = new Color(0.7411765f,0.7019608f,0.54509807f);

    private ServerMergeProxy.UserInfoVO vo;

    public event EventHandler checkHandler;

	public override string Type{
		get{
			return TypeName;
		}
	}

    void Awake() {
        if (!Application.isPlaying)
            return;

        // Captured from bg in Awake, overwriting any inspector value, so that unchecking restores
        // the scene's own colour.
        normal = bg.color;

        cbxSettings.onStateChange += delegate(bool state) {
            if (state) {
                bg.color = highlight;
            } else {
                bg.color = normal;
            }
        };
    }
	
	public override object Data
	{
		get{
			return vo;
		}
		
		set{
			vo = value as ServerMergeProxy.UserInfoVO;

            name.text = DI18n.T("common.name") + ": " + vo.name;
            level.text = DI18n.T("common.level") + ": " + vo.level;
            power.text = DI18n.T("common.power") + ": " + vo.might;
            ll.text = DI18n.T("common.lastlogin") + ": " + vo.last_login_date;
            servername.text = vo.realm;
		}
	}

    public void OnCheck() {
        checkHandler(this, null);
    }
}
