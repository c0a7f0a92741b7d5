/*
 * Base for the skill row sub-items; both update hooks do nothing by default, so each subclass
 * overrides only the one it uses.
 */
using UnityEngine;

public class SkillDetailSubItem : MonoBehaviour {
	public void SetVisible(bool visible) {
		gameObject.SetActive(visible);
	}

	public virtual void UpdateContent(GeneralProxy.UpgradeExpect.SkillExpect skill) {
	
	}

	public virtual void UpdateDetails(GeneralVO.GeneralSkill skill) {
	
	}
}
