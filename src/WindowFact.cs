/// <summary>
/// Builds a fixed table that maps each window enum value to its settings: the window class to
/// create, a readable name, the asset to load, and flags for popup, background collider, return
/// button and ignoring time scale. WindowData only holds these values. WindowFact fills the table
/// in its constructor and exposes it as a public dictionary. Entries that leave a flag unset keep
/// the field defaults: popup and background collider on, return button and time-scale ignore off.
/// Each enum value may appear only once, because Dictionary.Add throws on a duplicate key.
/// </summary>
public class WindowData
{
    /// <summary>
    /// The window class to instantiate, which need not match the key's name: SelectLevelWindow maps
    /// to DuelModelWindow, and RaceWindow maps to RaceMainWindow.
    /// </summary>
    public System.Type ClassType;

    /// <summary>
    /// A readable label written in Chinese; the table is keyed by the enum, not by this name.
    /// </summary>
    public string WindowName = string.Empty;

    /// <summary>
    /// The asset name, which often differs from the window name: the QTE tips window loads
    /// battle_qtehint, and the AI select window loads levelinfo_select.
    /// </summary>
    public string AssetName = string.Empty;

    /// <summary>
    /// Defaults to true; only the story main and story start entries set it to false.
    /// </summary>
    public bool Popup = true;

    /// <summary>
    /// Defaults to true, and no entry in the table sets it to false.
    /// </summary>
    public bool UseBackgroundCollider = true;

    /// <summary>
    /// Defaults to false; true only for the bag, dialogue, filter, guide, challenge mode and
    /// challenge mode select entries.
    /// </summary>
    public bool ShowReturnButton;

    /// <summary>
    /// Defaults to false; true for the two QTE windows and for the bag, dialogue, filter, guide and
    /// challenge mode windows.
    /// </summary>
    public bool IgnoreTimeScale;
}

public class WindowFact : Singleton<WindowFact>
{
    /// <summary>
    /// Public and assignable; the constructor sets it once, after every entry has been added, so it
    /// stays null until construction finishes.
    /// </summary>
    public System.Collections.Generic.Dictionary<EWindowType, WindowData> sWindowTypeMap;

    public WindowFact()
    {
        // The table is built in a local and assigned to the field at the end, so the field never
        // holds a partly filled table, even if an Add throws partway through.
        System.Collections.Generic.Dictionary<EWindowType, WindowData> dictionary = new System.Collections.Generic.Dictionary<EWindowType, WindowData>();
        // The loading and battle entries at the top set all of their flags explicitly, even where
        // a value matches the default.
        dictionary.Add(EWindowType.LoadingWindow, new WindowData
        {
            ClassType = typeof(LoadingWindow),
            WindowName = "加载界面",
            AssetName = "level_loading",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true
        });
        dictionary.Add(EWindowType.BattleWindow, new WindowData
        {
            ClassType = typeof(BattleWindow),
            WindowName = "战斗界面",
            AssetName = "battle_window",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true
        });
        dictionary.Add(EWindowType.BattleEndWindow, new WindowData
        {
            ClassType = typeof(BattleEndWindow),
            WindowName = "战斗结算界面",
            AssetName = "battle_end",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true
        });
        dictionary.Add(EWindowType.SelectCharacterWindow, new WindowData
        {
            ClassType = typeof(SelectCharacterWindow),
            WindowName = "选角界面",
            AssetName = "character_select",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true
        });
        // The key, the class and the asset name all differ here: the SelectLevelWindow key creates
        // DuelModelWindow from the asset duel_model_windows.
        dictionary.Add(EWindowType.SelectLevelWindow, new WindowData
        {
            ClassType = typeof(DuelModelWindow),
            WindowName = "选场景界面",
            AssetName = "duel_model_windows",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true
        });
        dictionary.Add(EWindowType.SelectAiWindow, new WindowData
        {
            ClassType = typeof(SelectAiWindow),
            WindowName = "ai选择界面",
            AssetName = "levelinfo_select",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true
        });
        // The chase window's entry; its asset battle_chase must contain the button_dodge component
        // that BattleChaseWindow looks up at init.
        dictionary.Add(EWindowType.BattleChaseWindow, new WindowData
        {
            ClassType = typeof(BattleChaseWindow),
            WindowName = "追击界面",
            AssetName = "battle_chase",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true
        });
        // The settlement window that BattleEndWindow opens after its one-second delay.
        dictionary.Add(EWindowType.BattleSettlementWindow, new WindowData
        {
            ClassType = typeof(BattleSettlementWindow),
            WindowName = "结算界面",
            AssetName = "battle_settlement",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true
        });
        dictionary.Add(EWindowType.StartGuideWindow, new WindowData
        {
            ClassType = typeof(StartGuideWindow),
            WindowName = "引导界面",
            AssetName = "window_start",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true
        });
        // The QTE control window and the QTE tips window below it are the first entries to set
        // IgnoreTimeScale to true.
        dictionary.Add(EWindowType.BattleQteControlWindow, new WindowData
        {
            ClassType = typeof(BattleQteControlWindow),
            WindowName = "qte操作界面",
            AssetName = "battle_qte",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true,
            IgnoreTimeScale = true
        });
        dictionary.Add(EWindowType.BattleQteTipsWindow, new WindowData
        {
            ClassType = typeof(BattleQteTipsWindow),
            WindowName = "qte提示界面",
            AssetName = "battle_qtehint",
            Popup = true,
            ShowReturnButton = false,
            UseBackgroundCollider = true,
            IgnoreTimeScale = true
        });
        // From this entry through the challenge mode select entry, ShowReturnButton is true, so
        // these are the only windows flagged for a return button.
        dictionary.Add(EWindowType.MainPackageWindow, new WindowData
        {
            ClassType = typeof(MainPackageWindow),
            WindowName = "主背包界面",
            AssetName = "bag_window",
            Popup = true,
            ShowReturnButton = true,
            UseBackgroundCollider = true,
            IgnoreTimeScale = true
        });
        dictionary.Add(EWindowType.AlertDialogueWindow, new WindowData
        {
            ClassType = typeof(AlertDialogueWindow),
            WindowName = "对话界面",
            AssetName = "dialogue_window",
            Popup = true,
            ShowReturnButton = true,
            UseBackgroundCollider = true,
            IgnoreTimeScale = true
        });
        dictionary.Add(EWindowType.FilterWindow, new WindowData
        {
            ClassType = typeof(FilterWindow),
            WindowName = "遮挡界面",
            AssetName = "filter_window",
            Popup = true,
            ShowReturnButton = true,
            UseBackgroundCollider = true,
            IgnoreTimeScale = true
        });
        dictionary.Add(EWindowType.GuideWindow, new WindowData
        {
            ClassType = typeof(GuideWindow),
            WindowName = "指引界面",
            AssetName = "window_guide",
            Popup = true,
            ShowReturnButton = true,
            UseBackgroundCollider = true,
            IgnoreTimeScale = true
        });
        dictionary.Add(EWindowType.ChallengeModeWindow, new WindowData
        {
            ClassType = typeof(ChallengeModeWindow),
            WindowName = "擂台界面",
            AssetName = "challenge_mode_window",
            Popup = true,
            ShowReturnButton = true,
            UseBackgroundCollider = true,
            IgnoreTimeScale = true
        });
        // Sets IgnoreTimeScale to false explicitly, which is the same as its default. This is the
        // only entry in its group that keeps it off.
        dictionary.Add(EWindowType.SelectChallengeModeWindow, new WindowData
        {
            ClassType = typeof(SelectChallengeModeWindow),
            WindowName = "选择挑战模式界面",
            AssetName = "challenge_mode_select_window",
            Popup = true,
            ShowReturnButton = true,
            UseBackgroundCollider = true,
            IgnoreTimeScale = false
        });
        // From here on, each entry sets only Popup and takes the defaults for the rest: background
        // collider on, return button off and time-scale ignore off.
        dictionary.Add(EWindowType.ChallengeTipsWindow, new WindowData
        {
            ClassType = typeof(ChallengeTipsWindow),
            WindowName = "擂台二级提示界面",
            AssetName = "challenge_tips_window",
            Popup = true
        });
        dictionary.Add(EWindowType.TipsWindow, new WindowData
        {
            ClassType = typeof(TipsWindow),
            WindowName = "通用提示界面",
            AssetName = "tips_window",
            Popup = true
        });
        dictionary.Add(EWindowType.RechargeWindow, new WindowData
        {
            ClassType = typeof(RechargeWindow),
            WindowName = "充值界面",
            AssetName = "recharge_window",
            Popup = true
        });
        dictionary.Add(EWindowType.ReviveWindow, new WindowData
        {
            ClassType = typeof(ReviveWindow),
            WindowName = "复活界面",
            AssetName = "revive_window",
            Popup = true
        });
        dictionary.Add(EWindowType.GiftWindow, new WindowData
        {
            ClassType = typeof(GiftWindow),
            WindowName = "礼包界面",
            AssetName = "gift_window",
            Popup = true
        });
        dictionary.Add(EWindowType.RateWindow, new WindowData
        {
            ClassType = typeof(RateWindow),
            WindowName = "评价界面",
            AssetName = "rated_window",
            Popup = true
        });
        dictionary.Add(EWindowType.BubbleWindow, new WindowData
        {
            ClassType = typeof(BubbleWindow),
            WindowName = "气泡界面",
            AssetName = "bubble_window",
            Popup = true
        });
        dictionary.Add(EWindowType.FunctionWindow, new WindowData
        {
            ClassType = typeof(FunctionWindow),
            WindowName = "主界面",
            AssetName = "function_window",
            Popup = true
        });
        // Story main and story start are the only entries with Popup false.
        dictionary.Add(EWindowType.StoryMainWindow, new WindowData
        {
            ClassType = typeof(StoryMainWindow),
            WindowName = "故事主界面",
            AssetName = "window_story_mode",
            Popup = false
        });
        dictionary.Add(EWindowType.StoryStartWindow, new WindowData
        {
            ClassType = typeof(StoryStartWindow),
            WindowName = "故事介绍",
            AssetName = "window_story_start",
            Popup = false
        });
        dictionary.Add(EWindowType.SelectRoleModelWindow, new WindowData
        {
            ClassType = typeof(SelectRoleModelWindow),
            WindowName = "角色选择界面",
            AssetName = "character_select_new",
            Popup = true
        });
        dictionary.Add(EWindowType.StoryEventWindow, new WindowData
        {
            ClassType = typeof(StoryEventWindow),
            WindowName = "故事事件界面",
            AssetName = "window_story_event",
            Popup = true
        });
        dictionary.Add(EWindowType.ShopWindow, new WindowData
        {
            ClassType = typeof(ShopWindow),
            WindowName = "商店界面",
            AssetName = "shop_window",
            Popup = true
        });
        // The RaceWindow key creates RaceMainWindow and loads the asset competition_window, so
        // none of the three names match.
        dictionary.Add(EWindowType.RaceWindow, new WindowData
        {
            ClassType = typeof(RaceMainWindow),
            WindowName = "竞赛主界面",
            AssetName = "competition_window",
            Popup = true
        });
        dictionary.Add(EWindowType.StoryOverWindow, new WindowData
        {
            ClassType = typeof(StoryOverWindow),
            WindowName = "故事胜利失败界面",
            AssetName = "window_story_over",
            Popup = true
        });
        dictionary.Add(EWindowType.NameListWindow, new WindowData
        {
            ClassType = typeof(NameListWindow),
            WindowName = "制作人名单界面",
            AssetName = "name_list_window",
            Popup = true
        });
        // This assignment runs last; if any Add above threw on a duplicate key, sWindowTypeMap is
        // never assigned.
        sWindowTypeMap = dictionary;
    }
}
