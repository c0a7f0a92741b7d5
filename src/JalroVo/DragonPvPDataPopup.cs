/*
 * Forwards arena battle HUD requests from a singleton to the application facade as named
 * notifications. Each method packs its arguments into one of the small parameter classes, or sends
 * a bare index or flag, and the notification name tells the receiver what to do. BattlePlayer uses
 * ShowSkipButton to toggle skipping, and damage kinds travel as integer codes that DamageInfoPara
 * converts both ways.
 */
namespace JalroVo
{
    public class DamageInfoPara
    {
        public int type = 0;
        public int value = 0;
		public UnityEngine.Vector2 screenPos = UnityEngine.Vector2.zero;

        public DamageInfoPara(DamageType dType, int v, UnityEngine.Vector2 p)
        {
            // Codes are Damage 0, SkillDamage 1 and Heal 2; any other DamageType keeps the default
            // 0.
            switch (dType)
            {
                case DamageType.Damage:
                    type = 0;
                    break;
                case DamageType.SkillDamage:
                    type = 1;
                    break;
                case DamageType.Heal:
                    type = 2;
                    break;
            }
            value = v;
            screenPos = p;
        }

        public static DamageType GetDamage(int type)
        {
            // Decodes a code back to a kind: 3 also maps to Heal and any unknown code falls back
            // to Damage, so GetDamage(3) is Heal and GetDamage(9) is Damage.
            switch (type)
            {
                case 0: // Damage
                    return DamageType.Damage;
                case 1: // SkillDamage
                    return DamageType.SkillDamage;
                case 2: // Heal
                case 3: // Sap
                    return DamageType.Heal;
                default: return DamageType.Damage;
            }
        }
    }

    /// <summary>
    /// Shared by the add and update notifications. The update senders fill only index and one
    /// field, leaving the rest at 0 or null, so the notification name decides which field matters.
    /// </summary>
    public class StatusInfoPara
    {
        public int index;
        public string name;
        public float maxHp = 0;
        public float maxMp = 0;
        public float curHp = 0;
        public float curMp = 0;
        public UnityEngine.Vector2 screenPos;
        public string skillIcon;
    }

    public class SkillInfoPara
    {
        public string skillName;
        public string icon;
        public UnityEngine.Vector2 screenPos = UnityEngine.Vector2.zero;
        public System.Action completeHandler = null;
    }

    public class BufInfoPara
    {
        public int index;
        public string buf;
    }

    public class HudPlayer : Singleton<HudPlayer>
    {
        public void Open()
        {
            var dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            // Opens the arena dialog by its ID with no arguments; Close shuts the dialog with the
            // same ID.
            dialogsProxy.OpenDialog("DRAGON_ARENA_PVP_DIALOG", null, false);
        }

        public void Close()
        {
            var dialogsProxy = ApplicationFacade.Instance.RetrieveProxy("dialogs") as DialogsProxy;
            dialogsProxy.CloseDialogByID("DRAGON_ARENA_PVP_DIALOG");
        }

        public void PlaySkillInfo(int index, string skillName, string iconName, UnityEngine.Vector2 screenPos, 
            System.Action completeHandler = null)
        {
            var para = new SkillInfoPara();
            para.skillName = skillName;
			para.icon = iconName;
			para.screenPos = screenPos;
			para.completeHandler = completeHandler;
			ApplicationFacade.Instance.SendNotification("dragonArenaPvpPopupSkill", para);
        }

        public void PopupDamageInfo(DamageType type, int value, UnityEngine.Vector2 screenPos)
        {
            var para = new DamageInfoPara(type, value, screenPos);
            ApplicationFacade.Instance.SendNotification("dragonArenaPvpPopupDamageNumber", para);
        }

        public bool AddHUD(int index, UnityEngine.Vector2 screenPos, string name, float curHP, float maxHp, float curMp, float maxMp, string skillIcon)
        {
            var para = new StatusInfoPara();
            para.index = index;
			para.name = name;
            para.screenPos = screenPos;
            para.curHp = curHP;
            para.curMp = curMp;
            para.maxHp = maxHp;
            para.maxMp = maxMp;
            para.skillIcon = skillIcon;
			ApplicationFacade.Instance.SendNotification("dragonArenaPvpAddStatus", para);
            // Always returns true once the notification is sent.
            return true;
        }

        public void UpdateHp(int index, float value)
        {
            var para = new StatusInfoPara();
            para.index = index;
            para.curHp = value;
            ApplicationFacade.Instance.SendNotification("dragonArenaPvpUpdateHp", para);
        }

        public void UpdateMp(int index, float value)
        {
            var para = new StatusInfoPara();
            para.index = index;
            para.curMp = value;
            ApplicationFacade.Instance.SendNotification("dragonArenaPvpUpdateMp", para);
        }

        public void UpdatePos(int index, UnityEngine.Vector2 screenPos)
        {
            var para = new StatusInfoPara();
            para.index = index;
            para.screenPos = screenPos;
            ApplicationFacade.Instance.SendNotification("dragonArenaPvpUpdateStatusPos", para);
        }

        public void RemoveHUD(int index)
        {
            // The bare index is the notification body, not a parameter object; ClearAllBuffs does
            // the same.
            ApplicationFacade.Instance.SendNotification("dragonArenaPvpRmvStatus", index);
        }

        public void ShowSkipButton(bool status)
        {
            // The bare flag is the notification body.
            ApplicationFacade.Instance.SendNotification("dragonArenaPvpShowButton", status);
        }

        public void AddBuff(int index, string buff)
        {
            var para = new BufInfoPara();
            para.index = index;
            para.buf = buff;
            // Add and remove both send BufInfoPara; only the notification name tells them apart.
            ApplicationFacade.Instance.SendNotification("dragonArenaPvpAddBuf", para);
        }

        public void RemoveBuff(int index, string buff)
        {
            var para = new BufInfoPara();
            para.index = index;
            para.buf = buff;
            ApplicationFacade.Instance.SendNotification("dragonArenaPvpRmvBuf", para);
        }

        public void ClearAllBuffs(int index)
        {
            ApplicationFacade.Instance.SendNotification("dragonArenaPvpClearBuf", index);
        }
    }
}
