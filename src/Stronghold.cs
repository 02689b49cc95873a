/*
 * Holds one city on the story map as a plain pooled object that is bound to a scene
 * StrongholdNode. Attach links it to the node and its table row, and InitFromProto or NewDataProto
 * supplies the camp, type and scale data. The parameter row fetched from StoryManager then chooses
 * the model, effects, sounds and label color. ChangeType, ChangeScale and ChangeCamp write the
 * data first, then replay the birth effect, swap the model and refresh the name label. The class
 * also serves as its own animator and state detector for a SimpleActionController, and it is
 * updated each frame through StrongholdNode.
 */
using GD.ResouceSystem;

public class Stronghold : IPoolable, IActionUnit, IAnimator, IStateDetector
{
    /// <summary>
    /// -1 means unbound. Attach and InitFromProto set it, and Reset restores -1.
    /// </summary>
    [System.NonSerialized]
    public int TableId = -1;
    [System.NonSerialized]
    public StrongholdNode StrongholdRoot;
    [System.NonSerialized]
    public SimpleActionController ActionControl;
    [System.NonSerialized]
    public UnityEngine.Animator UnityAnimator;

    [System.NonSerialized]
    public data_StoryCity CityTable = null;

    [System.NonSerialized]
    public UnityEngine.GameObject Model;

    [System.NonSerialized]
    public UnityEngine.BoxCollider Collider;

    [System.NonSerialized]
    public UnityEngine.GameObject MovableEffect;

    /// <summary>
    /// These are keys passed to Utility.GetWordString, not the displayed text itself.
    /// </summary>
    private const string CAMP_SELF = "已占领";
    private const string CAMP_ENEMY = "敌对";
    private const string CAMP_NEUTRAL = "中立";
    private const string CAMP_ERROR = "错误阵营";

    private const string CITYTYPE_ERROR = "错误类型";
    private const string CITYTYPE_FARM = "农业";
    private const string CITYTYPE_MILITARY = "军事";
    private const string CITYTYPE_TRADE = "贸易";
    private const string CITYTYPE_WILD = "野城邦";

    private const float DefaultHudHeight = 3f;

    public bool SearchFlag
    {
        get;
        set;
    }

    /// <summary>
    /// Stores the latest requested visibility, which the asynchronous effect load in
    /// SetMoveableEffect also reads.
    /// </summary>
    private bool _CanMoveable = false;
    public bool Moveable
    {
        get
        {
            return _CanMoveable;
        }
    }

    /// <summary>
    /// Returns StrongholdCamp_NULL until data has been assigned.
    /// </summary>
    public ProtoBuf.EStrongholdCamp Camp
    {
        get
        {
            return StrongholdData != null ? StrongholdData.Camp : ProtoBuf.EStrongholdCamp.StrongholdCamp_NULL;
        }
    }

    /// <summary>
    /// Any camp other than the three listed, including NULL, maps to the CAMP_ERROR key.
    /// </summary>
    public string CampString
    {
        get
        {
            string retName = CAMP_ERROR;
            switch (Camp)
            {
                case ProtoBuf.EStrongholdCamp.StrongholdCamp_Self:
                    retName = CAMP_SELF;
                    break;
                case ProtoBuf.EStrongholdCamp.StrongholdCamp_Enemy:
                    retName = CAMP_ENEMY;
                    break;
                case ProtoBuf.EStrongholdCamp.StrongholdCamp_Neutral:
                    retName = CAMP_NEUTRAL;
                    break;
            }
            return Utility.GetWordString(retName);
        }
    }

    public ProtoBuf.EStrongholdType CityType
    {
        get
        {
            return StrongholdData != null ? StrongholdData.SType : ProtoBuf.EStrongholdType.StrongholdType_NULL;
        }
    }


    public string CityTypeString
    {
        get
        {
            string retName = CITYTYPE_ERROR;
            switch (CityType)
            {
                case ProtoBuf.EStrongholdType.StrongholdType_Farm:
                    retName = CITYTYPE_FARM;
                    break;
                case ProtoBuf.EStrongholdType.StrongholdType_Military:
                    retName = CITYTYPE_MILITARY;
                    break;
                case ProtoBuf.EStrongholdType.StrongholdType_Trade:
                    retName = CITYTYPE_TRADE;
                    break;
                case ProtoBuf.EStrongholdType.StrongholdType_Wild:
                    retName = CITYTYPE_WILD;
                    break;
            }
            return Utility.GetWordString(retName);
        }
    }

    public int Weight { get; set; }

    /// <summary>
    /// Null before Attach and after Reset.
    /// </summary>
    public UnityEngine.GameObject gameObject
    {
        get
        {
            return StrongholdRoot != null ? StrongholdRoot.gameObject : null;
        }
    }

    public data_StoryCityParam CityParamTable
    {
        get
        {
            return Singleton<StoryManager>.instance.GetStoryCityParamTable(this);
        }
    }

    /// <summary>
    /// True only for the Self camp. StrongholdData is read without a check, so data must be set
    /// first.
    /// </summary>
    public bool Clearup
    {
        get
        {
            return StrongholdData.Camp == ProtoBuf.EStrongholdCamp.StrongholdCamp_Self;
        }
    }

    public bool Stationed
    {
        get;
        set;
    }

    public ProtoBuf.StrongholdDataProto StrongholdData
    {
        get;set;
    }

    public UnityEngine.GameObject GarrisonEff
    {
        get;
        set;
    }

    /// <summary>
    /// 0 when StoryManager has no parameter row for this city; AwardSolder behaves the same way.
    /// </summary>
    public int AwardGold
    {
        get
        {
            var param = Singleton<StoryManager>.instance.GetStoryCityParamTable(this);
            return param != null ?  param.constructionDt.awardGold : 0;
        }
    }

    public int AwardSolder
    {
        get
        {
            var param = Singleton<StoryManager>.instance.GetStoryCityParamTable(this);
            return param != null ? param.constructionDt.awardSoldier : 0;
        }
    }

    public void Create()
    {
        
    }

    public void New()
    {

    }

    /// <summary>
    /// Delete, the pool's release path, clears the instance through Reset.
    /// </summary>
    public void Delete()
    {
        Reset();
    }

    /// <summary>
    /// Plays at the node's position, so it needs Attach first. A missing row or an empty sound name
    /// plays nothing.
    /// </summary>
    public void PlaySelectedSound()
    {
        var param = Singleton<StoryManager>.instance.GetStoryCityParamTable(this);
        if (param == null || string.IsNullOrEmpty(param.selectSound))
        {
            return;
        }
        FMOD_StudioSystem.instance.PlayOneShot(param.selectSound, transform.position);
    }

    /// <summary>
    /// Rejects NULL with a logged error. SType is written before the lookup, so the parameter row
    /// matches the new type. If no row exists, the data changes but the visuals stay as they were.
    /// The main window is flagged for a refresh only when this is the city StoryManager reports as
    /// StayStronghold.
    /// </summary>
    public void ChangeType(ProtoBuf.EStrongholdType targetType)
    {
        if(targetType == ProtoBuf.EStrongholdType.StrongholdType_NULL)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误的城镇类型 0");
            return;
        }

        StrongholdData.SType = targetType;
        var param = Singleton<StoryManager>.instance.GetStoryCityParamTable(this);
        if (param == null)
        {
            return;
        }

        Borth(param);
        ChangeModel(param.model);
        _topUi.ChangeColor(param);
        _topUi.ChangeCamp(StrongholdData.Camp);
        if (this == Singleton<StoryManager>.instance.StayStronghold && SingletonWindow<StoryMainWindow>.Get() != null)
        {
            SingletonWindow<StoryMainWindow>.Get().RefreshCityTypeUI = true;
        }
    }
    /// <summary>
    /// Takes the scale as given and then refreshes visuals the same way ChangeType does.
    /// </summary>
    public void ChangeScale(int scale)
    {
        StrongholdData.CityScale = scale;
        var param = Singleton<StoryManager>.instance.GetStoryCityParamTable(this);
        if (param == null)
        {
            return;
        }

        Borth(param);
        ChangeModel(param.model);
        _topUi.ChangeColor(param);
        _topUi.ChangeCamp(StrongholdData.Camp);
    }
    /// <summary>
    /// The old camp is kept so that only a change into Self counts as a capture. For example, Enemy
    /// to Self hides the movable marker and shows the capture bubble, but Self to Self does not.
    /// ReCalcProcess runs after every accepted change for which a parameter row exists.
    /// </summary>
    public void ChangeCamp(ProtoBuf.EStrongholdCamp camp)
    {
        if (camp == ProtoBuf.EStrongholdCamp.StrongholdCamp_NULL)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误的阵营类型 0");
            return;
        }
        var oldCamp = StrongholdData.Camp;
        StrongholdData.Camp = camp;
        var param = Singleton<StoryManager>.instance.GetStoryCityParamTable(this);
        if (param == null)
        {
            return;
        }
        
        Borth(param);
        ChangeModel(param.model);
        _topUi.ChangeColor(param);
        _topUi.ChangeCamp(camp);
        Singleton<StoryManager>.instance.ReCalcProcess();
        if (oldCamp != ProtoBuf.EStrongholdCamp.StrongholdCamp_Self && 
            camp == ProtoBuf.EStrongholdCamp.StrongholdCamp_Self)
        {
            SetMoveableEffect(false);
            Singleton<AwardManage>.instance.ShowBubble(string.Format(Utility.GetWordString("占领城市 {0}!"),Utility.GetWordString(CityTable.nameIndex)));
        }
        if (this == Singleton<StoryManager>.instance.StayStronghold && SingletonWindow<StoryMainWindow>.Get() != null)
        {
            SingletonWindow<StoryMainWindow>.Get().RefreshCityTypeUI = true;
        }
    }

    /// <summary>
    /// The marker prefab is loaded only the first time it is shown. Because _CanMoveable is stored
    /// before the load, a hide request made while loading leaves the loaded marker inactive. The
    /// callback destroys any existing marker first, in case two loads were started.
    /// </summary>
    public void SetMoveableEffect(bool show)
    {
        _CanMoveable = show;
        if(show)
        {
            if(!MovableEffect)
            {
                ResourceCenter.instance.LoadPrefab(Global.GlobalSetup.storyModeRemovableEff, value=>{
                        if(value == null)
                        {
                            return;
                        }
                        Utility.Destroy(MovableEffect);
                        MovableEffect = value;
                        Utility.SetIdentityChild(gameObject, MovableEffect);
                        MovableEffect.SetActive(_CanMoveable);
                });
            }
            else
            {
                MovableEffect.SetActive(true);
            }
        }
        else if(MovableEffect)
        {
            MovableEffect.SetActive(false);
        }
    }

    /// <summary>
    /// Links both ways, so the node's Update can reach this city and this city can reach the node's
    /// transform and GameObject. The table row is looked up by the node's id.
    /// </summary>
    public void Attach(StrongholdNode node)
    {
        if (node == null)
        {
            return;
        }

        node.StrongholdRoot = this;
        TableId = node.TableID;
        StrongholdRoot = node;
        _CachedTransform = node.transform;
        CityTable = data_StoryCityManager.instance.Find((uint)node.TableID);
    }

    /// <summary>
    /// The birth effect is placed at the city and hides the garrison effect while it plays. After
    /// birthEffTime milliseconds, converted to seconds, the effect is destroyed and the garrison
    /// effect shown again. The sound starts at once and does not wait for the load.
    /// </summary>
    public void Borth(data_StoryCityParam cityParam)
    {
        if (cityParam == null)
        {
            return;
        }

        if(!string.IsNullOrEmpty(cityParam.birthEff))
        {
            ResourceCenter.instance.LoadPrefab(cityParam.birthEff, go=>{
                if(go == null)
                {
                    return;
                }
                var eff = go;
                eff.transform.position = (transform.position);
                eff.SetActive(true);
                if(GarrisonEff)
                {
                    GarrisonEff.SetActive(false);
                }
                Utility.DelayFinish(Utility.MilliSecToSec(cityParam.birthEffTime),o=>{
                        Utility.Destroy(eff);
                        if(GarrisonEff)
                        {
                            GarrisonEff.SetActive(true);
                        }
                        }, false);
            });
        }
        if(!string.IsNullOrEmpty(cityParam.birthSound))
        {
            FMOD_StudioSystem.instance.PlayOneShot(cityParam.birthSound, transform.position);
        }
    }

    public void InitFromProto(ProtoBuf.StrongholdDataProto proto)
    {
        TableId = proto.StrongholdId;
        StrongholdData = proto;
    }

    /// <summary>
    /// Needs Attach and data first, because the parameter lookup and the effect placement use them.
    /// The model and garrison effect are loaded asynchronously, with any previous garrison effect
    /// destroyed. The name label is created only if none exists yet.
    /// </summary>
    public void InitModel()
    {
        var sc = Singleton<StoryManager>.instance.GetStoryCityParamTable(this);
        if (sc != null)
        {
            if (!string.IsNullOrEmpty(sc.model))
            {
                ChangeModel(sc.model);
            }
            if (!string.IsNullOrEmpty(sc.garrisonEff))
            {
                ResourceCenter.instance.LoadPrefab(sc.garrisonEff, go=>{
                        Utility.Destroy(GarrisonEff);
                        GarrisonEff = go;
                        GarrisonEff.transform.position = transform.position;
                        GarrisonEff.SetActive(true);
                });
            }
            if (_topUi.GameObj == null)
            {
                // Color and camp are applied inside the callback because the label exists only
                // once its prefab has loaded.
                ResourceCenter.instance.LoadPrefab("city_name", go=>{
                    _topUi.InitData(go, this);
                    _topUi.ChangeColor(sc);
                    if (StrongholdData != null)
                    {
                        _topUi.ChangeCamp(StrongholdData.Camp);
                    } 
                });
            }
        }
    }

    /// <summary>
    /// Builds default data from CityTable, so Attach must come first. The city whose id matches
    /// storyModeInitCityID starts in the Self camp whatever the table says.
    /// </summary>
    public ProtoBuf.StrongholdDataProto NewDataProto()
    {
        ProtoBuf.StrongholdDataProto proto = new ProtoBuf.StrongholdDataProto();
        proto.StrongholdId = TableId;
        proto.SType = (ProtoBuf.EStrongholdType)CityTable.type;
        proto.Camp = (ProtoBuf.EStrongholdCamp)CityTable.camp;
        proto.FarmFlourish = CityTable.farmFlourish;
        proto.MilitaryFlourish = CityTable.militaryFlourish;
        proto.CommerceFlourish = CityTable.commerceFlourish;
        proto.CityScale = (int)CityTable.cityScale;
        if (TableId == Global.GlobalSetup.storyModeInitCityID)
        {
            proto.Camp = ProtoBuf.EStrongholdCamp.StrongholdCamp_Self;
        }

        InitFromProto(proto);
        StrongholdData = proto;
        return proto;
    }

    public void Serialized()
    {
	    
    }

    /// <summary>
    /// Returns ActionControl to its pool and destroys the model and label, so the instance can be
    /// reused for another node.
    /// </summary>
    public void Reset()
    {
        TableId = -1;
        _topUi.Clear();
        StrongholdRoot = null;
        UnityAnimator = null;
        _CachedTransform = null;
        Stationed = false;
        if (ActionControl != null)
        {
            ActionSystemPool.SimpleActionCompPool.Release(ActionControl);
        }
        ActionControl = null;
        StrongholdData = null;
        Collider = null;
        Utility.Destroy(Model);
        Model = null;
    }

    /// <summary>
    /// Called from StrongholdNode.Update each frame. Both parts are skipped until the model and the
    /// label exist.
    /// </summary>
    public void OnUpdate(float deltaTime)
    {
        if (ActionControl != null)
        {
            ActionControl.OnUpdate(deltaTime);
        }
        if (_topUi.GameObj != null)
        {
            _topUi.Update();
        }
    }

    private UnityEngine.Transform _CachedTransform;
    public UnityEngine.Transform transform
    {
        get
        {
            return _CachedTransform;
        }
    }

    /// <summary>
    /// The animator and the state detector are this object itself. The other three detectors are
    /// shared empty ones from ActionSystemPool.
    /// </summary>
    public IAnimator Animator
    {
        get
        {
            return this;
        }
    }

    public ISkillDetector SkillDetector
    {
        get
        {
            return ActionSystemPool.EmptySkllDetector;
        }
    }

    public IMotionDetector MotionDetector
    {
        get
        {
            return ActionSystemPool.EmptyMotionDetector;
        }
    }

    public ISenseDetector SenseDetector
    {
        get
        {
            return ActionSystemPool.EmptySenseDetector;
        }
    }

    public IStateDetector StateDetector
    {
        get
        {
            return this;
        }
    }

    public void OnEnterPoseTime()
    {
    }

    public void EndStaight()
    {
    }

    /// <summary>
    /// Checks only layer 0 for the state. A missing state is logged instead of being played, and no
    /// Animator means nothing happens.
    /// </summary>
    public void CrossFade(string name, float blendtime = 0.3f, float normalizedTime = 0, float curAnimTime = 0)
    {
        if (UnityAnimator == null)
        {
            return;
        }
        var id = UnityEngine.Animator.StringToHash(name);
        if (UnityAnimator.HasState(0, id))
        {
            UnityAnimator.CrossFade(name, blendtime, 0, normalizedTime);
        }
        else
        {
            SingletonMonoBehavior<Logger>.instance.Error("据点 Animator 没有动作状态 {0} !\n", name);
        }
    }

    /// <summary>
    /// A city never dies, and it answers every state and interrupt query in the members below with
    /// false.
    /// </summary>
    public bool IsDead
    {
        get
        {
            return false;
        }
    }

    public bool CheckUnitState(int stateId)
    {
        return false;
    }

    public bool DetectVariable(ProtoBuf.ActionInterruptData interrupt)
    {
        return false;
    }

    /// <summary>
    /// Loads asynchronously, and _SetModel installs the result. An empty name keeps the current
    /// model.
    /// </summary>
    public void ChangeModel(string assetName)
    {
        if (string.IsNullOrEmpty(assetName))
        {
            return;
        }
        ResourceCenter.instance.LoadPrefab(assetName, _SetModel);
    }

    private void _OnLoadedModel(UnityEngine.GameObject model)
    {
        _SetModel(model);
        _ResetCollider();
        Utility.SetObjectLayer(gameObject, GameDef.UNIT_LAYER);
    }

    /// <summary>
    /// Copies the model's box into the node's collider and disables the model's own box, so only
    /// one collider responds. The node collider is looked up once and then cached.
    /// </summary>
    private void _ResetCollider()
    {
        if (Collider == null)
        {
            Collider = Utility.ScriptGet<UnityEngine.BoxCollider>(gameObject);
        }
        var box = Model.GetComponent<UnityEngine.BoxCollider>();
        if (box == null)
        {
            UnityEngine.Debug.LogError("Can't found BoxCollider in model " + Model.name + "\n");
            return;
        }
        box.enabled = false;
        Collider.center = box.center;
        Collider.size = box.size;
    }

    /// <summary>
    /// A null model or the model already installed is ignored. The node takes the model's local
    /// scale before parenting, and the "_head" child, if present, becomes the label anchor. A fresh
    /// ActionControl is bound because the Animator may have changed.
    /// </summary>
    private void _SetModel(UnityEngine.GameObject model)
    {
        if(model == null)
        {
            return;
        }
        if(model == Model)
        {
            return;
        }

        if (Model != null)
        {
            Utility.Destroy(Model);
        }
        Model = model;
        transform.localScale = Model.transform.localScale;
        Utility.SetIdentityChild(transform, Model.transform);
        _HudNode = Utility.FindNode<UnityEngine.Transform>(Model, "_head");
        UnityAnimator = Model.GetComponent<UnityEngine.Animator>();
        if (ActionControl != null)
        {
            ActionSystemPool.SimpleActionCompPool.Release(ActionControl);
        }
        ActionControl = ActionSystemPool.SimpleActionCompPool.Get();
        ActionControl.Init(this);
    }

    private UnityEngine.Transform _HudNode;

    /// <summary>
    /// Because this is a struct field that is not readonly, calls through _topUi change the stored
    /// value. Copying it to a local first would lose those changes.
    /// </summary>
    private TopUI _topUi = new TopUI();
    public struct TopUI
    {
        public UnityEngine.GameObject GameObj;
        public UILabel LabName;
        public UnityEngine.GameObject SprBgGo;
        public Stronghold City;

        public UILabel Slot1Num;
        public UILabel Slot2Num;

        private UnityEngine.Transform _CacheTransform;
        /// <summary>
        /// Needs the city to be attached and to have a CityTable. The label is renamed with the
        /// node's name appended and parented under the NGUI root.
        /// </summary>
        public void InitData(UnityEngine.GameObject go, Stronghold city)
        {
            if (go == null || city == null)
            {
                return;
            }
            GameObj = go;
            GameObj.name = GameObj.name + "_" + city.StrongholdRoot.gameObject.name;
            _CacheTransform = go.transform;
            City = city;
            LabName = Utility.FindNode<UILabel>(GameObj, "city_name_lable");
            LabName.text = Utility.GetWordString(city.CityTable.nameIndex);
            SprBgGo = Utility.FindNode(GameObj, "city_name_icon/Sprite");

            Slot1Num = Utility.FindNode<UILabel>(GameObj, "slot1_num");
            Slot2Num = Utility.FindNode<UILabel>(GameObj, "slot2_num");
            Utility.SetIdentityChild(ClientRoot.instance.nguiRoot.gameObject, GameObj);
        }

        public void ChangeColor(data_StoryCityParam tb)
        {
            if (tb == null)
            {
                return;
            }
            data_Color colotTb = data_ColorManager.instance.Find(tb.nameColorID);
            if (colotTb == null)
            {
                return;
            }
            if(LabName)
            {
                LabName.color = Utility.hexToColor(colotTb.hexColor);
            }
        }

        /// <summary>
        /// The Self camp shows the background sprite and each reward slot whose amount is above 0;
        /// other camps hide all three. For example, gold 50 and soldiers 0 show slot 1 with "50"
        /// and hide slot 2.
        /// </summary>
        public void ChangeCamp(ProtoBuf.EStrongholdCamp camp)
        {
            if (camp == ProtoBuf.EStrongholdCamp.StrongholdCamp_Self)
            {
                if(SprBgGo)
                {
                    SprBgGo.SetActive(true);
                }

                if (City != null)
                {
                    var awardGold = City.AwardGold;
                    var awardSolder = City.AwardSolder;
                    if(awardGold > 0)
                    {
                        if(Slot1Num)
                        {
                            Slot1Num.transform.parent.gameObject.SetActive(true);
                            Slot1Num.text = awardGold.ToString();
                        }
                    }
                    else if (Slot1Num)
                    {
                        Slot1Num.transform.parent.gameObject.SetActive(false);
                    }

                    if(awardSolder > 0)
                    {
                        if(Slot2Num)
                        {
                            Slot2Num.transform.parent.gameObject.SetActive(true);
                            Slot2Num.text = awardSolder.ToString();
                        }
                    }
                    else if (Slot2Num)
                    {
                        Slot2Num.transform.parent.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (SprBgGo)
                {
                    SprBgGo.SetActive(false);
                }

                if (Slot1Num)
                {
                    Slot1Num.transform.parent.gameObject.SetActive(false);
                }

                if (Slot2Num)
                {
                    Slot2Num.transform.parent.gameObject.SetActive(false);
                }
            }
        }
        /// <summary>
        /// Anchors at the "_head" node, or at the city position raised by DefaultHudHeight (3
        /// units). The anchor is converted to NGUI coordinates through StoryManager's camera.
        /// </summary>
        public void Update()
        {
            if(GameObj == null || LabName == null || City == null)
            {
                return;
            }
            UnityEngine.Vector3 pos = City.transform.position;
            if (City._HudNode != null)
            {
                pos = City._HudNode.position;
            }
            else
            {
                pos.y += DefaultHudHeight;
            }
            var cameraRoot = Singleton<StoryManager>.instance.CameraRoot;
            UnityEngine.Vector3 guiPos = Utility.WorldToNGUI(cameraRoot.CameraMono, pos);
            _CacheTransform.position = guiPos;
        }

        public void Clear()
        {
            _CacheTransform = null;
            LabName = null;
            Utility.Destroy(GameObj);
            City = null;
        }
    }
}
