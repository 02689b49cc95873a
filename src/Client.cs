using System;
using System.IO;
using GD.ResouceSystem;
using UnityEngine;

/// <summary>
/// The game client held by ClientRoot: it loads the client files (tables, XML, profile), owns the
/// time scale and switches the language.
/// </summary>
public class Client
{
    private float mScaleLeft;
    private int mScaleLevel;
    private Utility.VoidDelegate mScaleEnd;

    /// <summary>
    /// Loads every table, the setup XML and the action and camera tables, one at a time and
    /// synchronously (each table's Register clears the shared factory map), then the saved profile.
    /// Localised widgets that read the text table before it was loaded (after a patch) are told to
    /// read it again.
    /// </summary>
    public void InitClientFiles()
    {
        _Load(data_GlobalSetupManager.instance.source, data_GlobalSetupManager.instance.Load);
        _Load(data_TextStringManager.instance.source, data_TextStringManager.instance.Load);
        _Load(data_AwardManager.instance.source, data_AwardManager.instance.Load);
        _Load(data_ChallengeManager.instance.source, data_ChallengeManager.instance.Load);
        _Load(data_ChallengeBaseManager.instance.source, data_ChallengeBaseManager.instance.Load);
        _Load(data_ChallengeRoleManager.instance.source, data_ChallengeRoleManager.instance.Load);
        _Load(data_ColorManager.instance.source, data_ColorManager.instance.Load);
        _Load(data_Competition_GroupManager.instance.source, data_Competition_GroupManager.instance.Load);
        _Load(data_Competition_MonsterManager.instance.source, data_Competition_MonsterManager.instance.Load);
        _Load(data_DuelManager.instance.source, data_DuelManager.instance.Load);
        _Load(data_DuelBoxAwardManager.instance.source, data_DuelBoxAwardManager.instance.Load);
        _Load(data_DuelGroupManager.instance.source, data_DuelGroupManager.instance.Load);
        _Load(data_EquipManager.instance.source, data_EquipManager.instance.Load);
        _Load(data_EquipEnhanceManager.instance.source, data_EquipEnhanceManager.instance.Load);
        _Load(data_EquipQualityManager.instance.source, data_EquipQualityManager.instance.Load);
        _Load(data_ItemBaseManager.instance.source, data_ItemBaseManager.instance.Load);
        _Load(data_KTplayerManager.instance.source, data_KTplayerManager.instance.Load);
        _Load(data_LoadingManager.instance.source, data_LoadingManager.instance.Load);
        _Load(data_M_SurnameManager.instance.source, data_M_SurnameManager.instance.Load);
        _Load(data_M_ManManager.instance.source, data_M_ManManager.instance.Load);
        _Load(data_M_FemaleManager.instance.source, data_M_FemaleManager.instance.Load);
        _Load(data_MenuManager.instance.source, data_MenuManager.instance.Load);
        _Load(data_MonsterManager.instance.source, data_MonsterManager.instance.Load);
        _Load(data_PackageManager.instance.source, data_PackageManager.instance.Load);
        _Load(data_StoryModeManager.instance.source, data_StoryModeManager.instance.Load);
        _Load(data_StoryProgressManager.instance.source, data_StoryProgressManager.instance.Load);
        _Load(data_StoryRoleDialogManager.instance.source, data_StoryRoleDialogManager.instance.Load);
        _Load(data_VideoADManager.instance.source, data_VideoADManager.instance.Load);
        _Load(data_RechargeManager.instance.source, data_RechargeManager.instance.Load);
        _Load(data_RoleBaseManager.instance.source, data_RoleBaseManager.instance.Load);
        _Load(data_ShopManager.instance.source, data_ShopManager.instance.Load);
        _Load(data_ShoplItemManager.instance.source, data_ShoplItemManager.instance.Load);
        _Load(data_SkillBaseManager.instance.source, data_SkillBaseManager.instance.Load);
        _Load(data_StoryCityManager.instance.source, data_StoryCityManager.instance.Load);
        _Load(data_StoryCityParamManager.instance.source, data_StoryCityParamManager.instance.Load);
        _Load(data_StoryEventManager.instance.source, data_StoryEventManager.instance.Load);
        _Load(data_StoryEventGroupManager.instance.source, data_StoryEventGroupManager.instance.Load);
        _Load(data_StoryEventSceneManager.instance.source, data_StoryEventSceneManager.instance.Load);
        _Load(data_StoryEventStringManager.instance.source, data_StoryEventStringManager.instance.Load);
        _Load(data_StoryDialogManager.instance.source, data_StoryDialogManager.instance.Load);
        _Load(role_skillManager.instance.source, role_skillManager.instance.Load);
        _Load(dialogManager.instance.source, dialogManager.instance.Load);
        _Load(guideManager.instance.source, guideManager.instance.Load);
        _Load(checkpointManager.instance.source, checkpointManager.instance.Load);
        _Load(BuffBaseManager.instance.source, BuffBaseManager.instance.Load);
        _Load(BulletBaseManager.instance.source, BulletBaseManager.instance.Load);
        _Load(NpcFunctionManager.instance.source, NpcFunctionManager.instance.Load);
        _Load(QTEBaseManager.instance.source, QTEBaseManager.instance.Load);
        _Load(SceneBaseManager.instance.source, SceneBaseManager.instance.Load);
        _Load(SceneTriggerBaseManager.instance.source, SceneTriggerBaseManager.instance.Load);
        _Load(SkillBaseManager.instance.source, SkillBaseManager.instance.Load);

        Singleton<GameSetupXmlClass>.instance.Load();
        Singleton<GuideXmlClass>.instance.Load();
        Singleton<ActionSetupController>.instance.LoadActionSetupFile();
        Singleton<ActionSetupController>.instance.Reload();

        Singleton<UserMgr>.instance.CreateUser(SystemInfo.deviceUniqueIdentifier);
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Post(new LanguageChangedMessage(UserSettings.LanguageType));
    }

    /// <summary>
    /// Loads one table from the folder that holds it (the patch folder first); a missing or refused
    /// table is logged.
    /// </summary>
    private static void _Load(string source, Func<string, bool> load)
    {
        string file = ResourceCenter.GetFilePath("table/" + source);
        if (file == null || !load(Path.GetDirectoryName(file)))
        {
            SingletonMonoBehavior<Logger>.instance.Error("table {0} not loaded", source);
        }
    }

    /// <summary>
    /// Saves the language and tells every localised widget through the message bus.
    /// </summary>
    public void ChangeLanguage(GameDef.ELanguage language)
    {
        UserSettings.LanguageType = language;
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Post(new LanguageChangedMessage(language));
    }

    /// <summary>
    /// Runs the game at scale for time seconds (real time). A request of a lower level than the one
    /// running is ignored.
    /// </summary>
    public void ScaleTime(float scale, float time, int level)
    {
        if (mScaleLeft > 0 && level < mScaleLevel)
        {
            return;
        }
        mScaleLevel = level;
        mScaleLeft = time;
        mScaleEnd = null;
        Utility.SetTimeScale(scale);
    }

    /// <summary>
    /// The slow motion at the end of a battle: scale for time seconds, then normal speed and onEnd.
    /// </summary>
    public void ScaleTime_End(float scale, float time, Utility.VoidDelegate onEnd)
    {
        ScaleTime(scale, time, int.MaxValue);
        mScaleEnd = onEnd;
        if (time <= 0)
        {
            Update(0);
        }
    }

    /// <summary>Normal speed at once; a pending end callback is dropped.</summary>
    public void ResetTimeScale()
    {
        mScaleLeft = 0;
        mScaleLevel = 0;
        mScaleEnd = null;
        Utility.SetTimeScale(1.0f);
    }

    /// <summary>Counts the scaled period down in real time; called by ClientRoot each frame.</summary>
    public void Update(float realDeltaTime)
    {
        if (mScaleLeft <= 0 && mScaleEnd == null)
        {
            return;
        }
        mScaleLeft -= realDeltaTime;
        if (mScaleLeft <= 0)
        {
            Utility.VoidDelegate onEnd = mScaleEnd;
            ResetTimeScale();
            if (onEnd != null)
            {
                onEnd();
            }
        }
    }
}
