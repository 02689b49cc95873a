/// <summary>
/// The game's shared constants and enums. Files that use the enums unqualified import it with
/// <c>using static GameDef;</c>.
/// </summary>
public static class GameDef
{
    /// <summary>Unity's built-in UI layer.</summary>
    public const int UI_LAYER = 5;
    /// <summary>Battle units and shown models; the layer named "Unit".</summary>
    public const int UNIT_LAYER = 8;
    /// <summary>Walls that stop movement and bullets.</summary>
    public const int WALL_LAYER = 9;
    /// <summary>The ground.</summary>
    public const int TERRAIN_LAYER = 10;
    /// <summary>Obstacles that stop bullets.</summary>
    public const int OBSTACLE_LAYER = 11;
    /// <summary>Dialog UI drawn over the scene.</summary>
    public const int UIDIALOG_LAYER = 12;
    /// <summary>Objects shown by the ex-mode camera.</summary>
    public const int EXCAMERA_LAYER = 13;

    /// <summary>Stage ids; the numbers StageManager.Initialize registers the stages under.</summary>
    public enum EGameStage
    {
        startup_stage = 1,
        challenge_select_stage = 2,
        arena_stage = 3,
        battle_stage = 4,
        challenge_stage = 5,
        select_scene = 6,
        /// <summary>The way back from a duel: the select scene.</summary>
        arena_back_scene = select_scene,
        story_stage = 7,
        race_stage = 8,
        guide_stage = 9,
    }

    /// <summary>Stage ids under their other name.</summary>
    public enum EStageID
    {
        challengeSelect = (int)EGameStage.challenge_select_stage,
    }

    /// <summary>Languages; the numbers UserSettings stores.</summary>
    public enum ELanguage
    {
        None = 0,
        ChineseSimplified = 1,
        ChineseTraditional = 2,
        English = 3,
        Russian = 4,
        Japanese = 5,
        Vietnamese = 6,
        Hindi = 7,
        Indonesian = 8,
        Thai = 9,
        Melayu = 10,
    }

    /// <summary>State of a timed activity (the race).</summary>
    public enum EActivityStage
    {
        UnOpen = 0,
        Handing = 1,
        /// <summary>Not started yet: closed.</summary>
        AS_NotStart = UnOpen,
        /// <summary>A race fight ending while the race is closed.</summary>
        robot_start = UnOpen,
    }

    /// <summary>Fighter class tabs; equal to data_ChallengeRole.mainType.</summary>
    public enum ERoleMainType
    {
        RoleMainType_1 = 1,
        RoleMainType_2 = 2,
        RoleMainType_3 = 3,
        RoleMainType_4 = 4,
    }

    /// <summary>Indexes into the attribute arrays (RoleProto.AttrArray, GameUnitAttribute).</summary>
    public enum EAttrType
    {
        TypeMaxHp = 1,
        TypeMoraleAtk = 2,
        TypeCriticalPer = 3,
        TypeCritAttack = 4,
        TypeMoraleDefense = 5,
        TypeCrashAtk = 6,
        TypeMorale = 7,
        TypeMoraleRes = 8,
        TypeMaxBaseMorale = 9,
        TypeMoraleCharge = 10,
        TypeAcMoraleCharge = 11,
        TypeCurrentHp = 12,
        TypeMoraleToRecover = 13,
        TypeEnergeGetDistance = 14,
        TypeMaxEnerge = 15,
        TypeEnerge = 16,
        TypeSha = 17,
        /// <summary>Array length; at most the 22 slots Role pads.</summary>
        TAttributeType_Max = 18,
    }

    /// <summary>Currencies; equal to the Item.SubType of the currency item.</summary>
    public enum EMoneyType
    {
        Stone = 0,
        Gold = 1,
        Points = 7,
        StorySoldier = 8,
        StoryGold = 11,
        eMoneyType_Gold = Gold,
    }

    /// <summary>Item main types; equal to Item.MainType.</summary>
    public enum EItemMainType
    {
        EIMT_Item = 1,
        EIMT_Equip = 2,
        /// <summary>Currency items are props.</summary>
        eIMT_Currency = EIMT_Item,
        /// <summary>Unlock materials are props.</summary>
        Material = EIMT_Item,
    }

    /// <summary>Equipment slots; equal to data_Equip.equipType.</summary>
    public enum EItemSubType
    {
        EIST_Equip_Weapon = 1,
        EIST_Equip_Cloak = 2,
    }

    /// <summary>Item qualities; keys of data_Color (quality 1 is the lowest).</summary>
    public enum EItemQuality
    {
        EIQ_Normal = 1,
        EIQ_Magic = 2,
        EIQ_Legend = 3,
    }

    /// <summary>Kinds of battle unit.</summary>
    public enum EUnitType
    {
        Actor,
        MainPlayer,
        Monster,
        SceneObject,
        Bullet,
        EnergeLoot,
        Loot,
    }

    /// <summary>Sides in a battle; a bullet turned back by the player joins the player's side.</summary>
    public enum EUnitCamp
    {
        EUC_NONE = 0,
        EUC_SELF = 1,
        EUC_FRIEND = EUC_SELF,
        EUC_ENEMY = 2,
    }

    /// <summary>data_RoleBase.roleType of units created in battle.</summary>
    public enum EUnitMainType
    {
        exsummon = 11,
        loot = 12,
    }

    /// <summary>When a buff effect runs.</summary>
    public enum EBuffEffectActiveType
    {
        TypeNone,
        TypeStart,
        TypeUpdate,
        TypeEnd,
        TypeAttack,
        TypeBehit,
        TypeRingEnter,
        TypeInRing,
        TypeRingExit,
    }

    /// <summary>Bits of what ends a buff.</summary>
    [System.Flags]
    public enum EBuffRemoveMask
    {
        CD = 1,
        Effect = 2,
    }

    /// <summary>Effect bind modes passed to PlayEffectEvent.Init.</summary>
    public enum EEffectType
    {
        /// <summary>Placed at the owner's position when it starts, not following it.</summary>
        TimePosition = 1,
    }

    /// <summary>Values a unit's AI slots hold.</summary>
    public enum EAIValue
    {
        V0 = 0,
    }

    /// <summary>The zone type a scene trigger gives the units inside it.</summary>
    public enum EAITriggerType
    {
    }

    /// <summary>data_SceneTriggerBase.triggerType (0 runs the trigger functions on entering).</summary>
    public enum ETriggerType
    {
    }

    /// <summary>data_SceneTriggerBase.destroyType: what runs the destroy functions.</summary>
    public enum ERemoveTriggerType
    {
        OnExit = 0,
    }

    /// <summary>What makes a scene trigger apply.</summary>
    public enum ETriggerEventType
    {
        OnEnter = 0,
    }

    /// <summary>ActionData.ActionStatus values beyond ActionController.EActionStatus (0 to 4).</summary>
    public enum EActionStatus
    {
        CATCH = 5,
    }

    /// <summary>Indexes into InputMgr.KeyStates; equal to the EKeyList order.</summary>
    public enum EKeyStateGroup
    {
        Dodge = 2,
    }
}
