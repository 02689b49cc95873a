/*
 * Shows the current role's combat attributes and health in a bag side panel. InitPanel must run
 * first, because it caches the value labels that OpenPanel writes to. OpenPanel reads base stats
 * from the role and, in story mode, replaces them with prototype values when a prototype exists.
 * It then adds equipment and equipment-buff bonuses through AddAllEquipAttri and prints each stat
 * as a truncated integer. The health line is picked by game mode and shown as two numbers
 * separated by a slash.
 */
using UnityEngine;

public class PackageAttriWindow
{
    private GameObject parent;
    private UILabel m_damage_value_lab;
    private UILabel m_defense_value_lab;
    private UILabel m_shaqi_value_lab;
    private UILabel m_critical_value_lab;
    private UILabel m_critical_damage_value_lab;
    private UILabel m_hp_value_lab;
    private UISprite m_hp_value_spr;
    /// <summary>
    /// Finds each label by its path relative to parent. OpenPanel writes to these fields without
    /// null checks, so this call has to come first.
    /// </summary>
    public void InitPanel(GameObject parent)
    {
        this.parent = parent;
        m_damage_value_lab = Utility.FindNode<UILabel>(parent, "damage/Lab_value");
        m_defense_value_lab = Utility.FindNode<UILabel>(parent,"defense/Lab_value");
        m_shaqi_value_lab = Utility.FindNode<UILabel>(parent, "shaqi/Lab_value");
        m_critical_value_lab = Utility.FindNode<UILabel>(parent, "critical/Lab_value");
        m_critical_damage_value_lab = Utility.FindNode<UILabel>(parent, "critical_damage/Lab_value");
        m_hp_value_lab = Utility.FindNode<UILabel>(parent, "hp/Lab_value");
        m_hp_value_spr = Utility.FindNode<UISprite>(parent, "hp/Spr_hp");
    }
    public void OpenPanel()
    {
        // These base values are overwritten below in story mode, before any bonus is added, so
        // equipment bonuses always apply to whichever base is in use.
        Role role = Singleton<UserMgr>.instance.CurRole;
        float attack = role.GetCharacterAttr(GameDef.EAttrType.TypeMoraleAtk );
        float defense = role.GetCharacterAttr(GameDef.EAttrType.TypeMoraleDefense);
        float shaqi = role.GetCharacterAttr(GameDef.EAttrType.TypeMorale);
        float critical = role.GetCharacterAttr(GameDef.EAttrType.TypeCriticalPer);
        float critical_damage = role.GetCharacterAttr(GameDef.EAttrType.TypeCritAttack);
        float hp = 0;
        float minhp = 0;
        // The prototype's AttrArray is read at fixed indices. When no prototype exists, the role's
        // own attribute values are kept.
        if(Global.GameMode == EGameMode.StoryMode)
        {
            var proto = Singleton<StoryManager>.instance.GetActiveRoleProto((int)role.RoleID);
            if(proto != null)
            {
                attack = proto.AttrArray[2];
                defense = proto.AttrArray[5];
                shaqi = proto.AttrArray[7];
                critical = proto.AttrArray[3];
                critical_damage = proto.AttrArray[4];
            }
        }
        // Each call updates only its own variable, so the order of these five calls does not
        // change the results.
        AddAllEquipAttri(ref attack, GameDef.EAttrType.TypeMoraleAtk);
        AddAllEquipAttri(ref defense, GameDef.EAttrType.TypeMoraleDefense);
        AddAllEquipAttri(ref shaqi, GameDef.EAttrType.TypeMorale);
        AddAllEquipAttri(ref critical, GameDef.EAttrType.TypeCriticalPer);
        AddAllEquipAttri(ref critical_damage, GameDef.EAttrType.TypeCritAttack);
        // The int cast truncates toward zero: 12.9 is shown as "12" and -0.5 as "0".
        m_damage_value_lab.text = ((int)attack).ToString();
        m_defense_value_lab.text = ((int)defense).ToString();
        m_shaqi_value_lab.text = ((int)shaqi).ToString();
        m_critical_value_lab.text = ((int)critical).ToString();
        m_critical_damage_value_lab.text = ((int)critical_damage).ToString();
        // In story mode both numbers come from the prototype and stay 0 (shown "0/0") when there
        // is none. Arena mode takes both totals from the challenge data with no equipment bonus.
        // Every other mode shows the boosted max hp on both sides.
        if (Global.GameMode == EGameMode.StoryMode)
        {
            var proto = Singleton<StoryManager>.instance.GetActiveRoleProto((int)role.RoleID);
            if (proto != null)
            {
                hp = proto.AttrArray[1];
                minhp = proto.AttrArray[12];
                AddAllEquipAttri(ref hp, GameDef.EAttrType.TypeMaxHp);
                // Both numbers receive the same TypeMaxHp bonus, so the gap between them comes
                // only from the two prototype slots.
                AddAllEquipAttri(ref minhp, GameDef.EAttrType.TypeMaxHp);
            }
        }
        else if (Global.GameMode != EGameMode.ArenaMode)
        {
            hp = role.GetCharacterAttr(GameDef.EAttrType.TypeMaxHp);
            AddAllEquipAttri(ref hp, GameDef.EAttrType.TypeMaxHp);
            minhp = hp;
        }
        else
        {
            hp = Singleton<ChallengeDataManage>.instance.MaxAllHp;
            minhp = Singleton<ChallengeDataManage>.instance.LessAllHp;
        }
        // For example, minhp 850.7 and hp 1200 display as "850/1200".
        m_hp_value_lab.text = (int)minhp + "/" + (int)hp;
	}
	/// <summary>
	/// The flat equipment value is added first, and then the buff amount, which is computed from
	/// the already increased value. For example, a base of 100 with +20 flat passes 120 to
	/// AddAllEquipBuffAttri, and its result is added on top. Swapping the two lines would change
	/// the buff's input.
	/// </summary>
	private void AddAllEquipAttri(ref float value, GameDef.EAttrType type)
	{
        value += Singleton<EquipPackage>.instance.GetCurEquipAttri( type );
        value += Singleton<EquipPackage>.instance.AddAllEquipBuffAttri( type ,value);
	}
}
