/*
 * Shows one floating combat number or label above a GameActor's HUD bone, using a pooled
 * "battle_state" UI object parented under the NGUI root. Init spawns the object, binds one
 * DamageNode child per EDamageType and hides it. Show moves it to the bone, makes exactly one node
 * visible with its text, aims the root TweenPosition at a random nearby point and posts a
 * UITweenerResetMsg carrying the finish callback. Instances are pooled too: New and Create clear
 * the owner and object, and Delete hides the object and despawns it, so Init must run again after
 * every reuse.
 */
using System;
using UnityEngine;

public class UIDamageInfo : IPoolable
{
    private GameActor mOwner;
    private GameObject mGameObj;
    private UITweener[] mTweeners;
    private TweenPosition mRootTwPos;


    /// <summary>
    /// Per-axis maximum offset of the tween target. Show overwrites it from the combat setup on
    /// every call, so a value set through RandomRange lasts only until the next Show.
    /// </summary>
    private Vector2 mRandomRange = Vector2.zero;
    public Vector2 RandomRange
    {
        get { return mRandomRange; }
        set { mRandomRange = value; }
    }

    /// <summary>
    /// Each node is bound in Init to the child named by the matching constant below. DamageNode is
    /// a struct, so its methods are called directly on these fields; calling them on a local copy
    /// would leave the field unchanged.
    /// </summary>
    private DamageNode mPlayerDamageTrans = new DamageNode();
    private DamageNode mCritDamageTrans = new DamageNode();
    private DamageNode mNorDamageTrans = new DamageNode();

    private DamageNode mHealDamageTrans = new DamageNode();
    private DamageNode mDodgeTrans = new DamageNode();
    private DamageNode mBounceTrans = new DamageNode();

    private DamageNode mBuffTrans = new DamageNode();	//buff伤害 

    private const string PLAYER_DAMAGE = "player_damage";
    private const string CRITICAL_DAMAGE = "critical_damage";
    private const string NORMAL_DAMAGE = "normal_damage";

    private const string HEAL = "heal";
    private const string DODGE = "dodge";
    private const string BOUNCE = "bounce";
    private const string BUFF_STRING = "buff";

    public enum EDamageType
    {
        normal,
        crit,
        miss,
        player,
        heal,
        bounce,
        buff,
    }

    public GameObject GameObj
    {
        get { return mGameObj; }
    }

    public GameActor Owner
    {
        get { return mOwner; }
    }

    /// <summary>
    /// Does nothing when the owner, its HUD bone or the prefab is missing, leaving the object null
    /// so a later Show returns at once.
    /// </summary>
    public void Init(GameActor owner)
    {
        if (owner == null || owner.HudBone == null)
        {
            return;
        }
        UnityEngine.Object obj = GD.ResouceSystem.ResourceCenter.instance.GetOriginalObject("battle_state");
        if (obj == null)
            return;
        mOwner = owner;
        mGameObj = Singleton<PoolManager>.instance.Spawn(PoolManager.PoolFlag.temp_ui, "battle_state", obj);
        if (mGameObj == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("初始化伤害物体失败!");
            return;
        }

        mRootTwPos = GameObj.GetComponent<TweenPosition>();
        Transform tran = GameObj.transform;
        mPlayerDamageTrans.Init(Utility.FindTransform(tran, PLAYER_DAMAGE));
        mCritDamageTrans.Init(Utility.FindTransform(tran, CRITICAL_DAMAGE));
        mNorDamageTrans.Init(Utility.FindTransform(tran, NORMAL_DAMAGE));
        mHealDamageTrans.Init(Utility.FindTransform(tran, HEAL));
        mDodgeTrans.Init(Utility.FindTransform(tran, DODGE));
        mBounceTrans.Init(Utility.FindTransform(tran, BOUNCE));
        mBuffTrans.Init(Utility.FindTransform(tran, BUFF_STRING));
        // Converts the HUD bone's world position into NGUI space; the object stays hidden until
        // Show.
        Vector3 ngui_pos = Utility.WorldToNGUI(owner.HudBone.position);
        Utility.SetIdentityChild(ClientRoot.instance.nguiRoot.gameObject, mGameObj);
        GameObj.transform.position = ngui_pos;
        Utility.SetActiveObject(GameObj, false);
    }

    public void Show(string text, EDamageType type, EventDelegate.Callback OnFinished)
    {
        if (GameObj == null || Owner == null)
            return;
        // Recomputed rather than reusing the Init position, because the owner may have moved since
        // then.
        Vector3 ngui_pos = Utility.WorldToNGUI(Owner.HudBone.position);
        GameObj.transform.position = ngui_pos;
        Utility.SetActiveObject(GameObj, true);
        _SetNodesValue(type, text);
        mRandomRange.x = Singleton<GameSetupXmlClass>.instance.combat.Damage_UI_Range_Max_x;
        mRandomRange.y = Singleton<GameSetupXmlClass>.instance.combat.Damage_UI_Range_Max_y;
        // insideUnitCircle gives a point of length at most 1, scaled per axis: random (0.5, -0.2)
        // with range (40, 20) puts the target 20 right and 4 below the start, with z kept.
        Vector2 random = UnityEngine.Random.insideUnitCircle;
        float r_x = random.x * mRandomRange.x;
        float r_y = random.y * mRandomRange.y;
        Vector3 to_pos = new Vector3(ngui_pos.x + r_x, ngui_pos.y + r_y, ngui_pos.z);
        if (mRootTwPos)
        {
            mRootTwPos.from = ngui_pos;
            mRootTwPos.to = to_pos;
            mRootTwPos.worldSpace = true;
        }

        // The finish callback travels with the message, so when it runs depends on the handler of
        // UITweenerResetMsg.
        UITweenerResetMsg msg = ObjectPool.New<UITweenerResetMsg>();
        msg.gameObj = GameObj;
        msg.OnFinished = OnFinished;
        Singleton<Utils.MessageBus.GameMessageBus>.instance.Post<UITweenerResetMsg>(msg);
    }

    public void Show(float damage, EDamageType type, EventDelegate.Callback OnFinished)
    {
        // The cast truncates toward zero: 12.9 shows as "12" and -3.7 as "-3".
        Show(((int)damage).ToString(), type, OnFinished);
    }

    /// <summary>
    /// Hides all seven nodes first so a reused object never keeps an earlier type's node visible.
    /// Miss and bounce show their node but ignore the text, and a value outside the enum leaves
    /// every node hidden.
    /// </summary>
    private void _SetNodesValue(EDamageType type, string text)
    {
        mPlayerDamageTrans.SetActive(false);
        mCritDamageTrans.SetActive(false);
        mNorDamageTrans.SetActive(false);
        mHealDamageTrans.SetActive(false);
        mDodgeTrans.SetActive(false);
        mBounceTrans.SetActive(false);
        mBuffTrans.SetActive(false);
        switch (type)
        {
            case EDamageType.normal:
                mNorDamageTrans.SetActive(true);
                mNorDamageTrans.SetValue(text);
                break;
            case EDamageType.crit:
                mCritDamageTrans.SetActive(true);
                mCritDamageTrans.SetValue(text);
                break;
            case EDamageType.miss:
                mDodgeTrans.SetActive(true);
                break;
            case EDamageType.player:
                mPlayerDamageTrans.SetActive(true);
                mPlayerDamageTrans.SetValue(text);
                break;
            case EDamageType.heal:
                mHealDamageTrans.SetActive(true);
                mHealDamageTrans.SetValue(text);
                break;
            case EDamageType.bounce:
                mBounceTrans.SetActive(true);
                break;
            case EDamageType.buff:
                mBuffTrans.SetActive(true);
                mBuffTrans.SetValue(text);
                break;
        }
    }

    public void OnUpdate(float deltaTime)
    {

    }

    #region IPoolable
    /// <summary>
    /// Both pool hooks clear the owner and object, so a reused instance carries nothing over until
    /// Init runs.
    /// </summary>
    void IPoolable.Create()
    {
        Reset();
    }

    void IPoolable.New()
    {
        Reset();
    }

    /// <summary>
    /// Despawns under the same temp_ui flag and "battle_state" key that Init spawned with.
    /// </summary>
    void IPoolable.Delete()
    {
        Utility.SetActiveObject(GameObj, false);
        Singleton<PoolManager>.instance.Despawn(PoolManager.PoolFlag.temp_ui, "battle_state", GameObj, false);
    }
    #endregion

    private void Reset()
    {
        mOwner = null;
        mGameObj = null;
        mTweeners = null;
    }

    /// <summary>
    /// Pairs a child GameObject with the UILabel on its direct child "Label". When that child is
    /// absent, LabelNum stays null and SetValue does nothing.
    /// </summary>
    public struct DamageNode
    {
        public static DamageNode Empty = new DamageNode()
        {
            NodeGo = null,
            LabelNum = null,
        };

        public GameObject NodeGo;
        public UILabel LabelNum;

        public void Init(Transform node)
        {
            if (node == null)
                return;
            GameObject node_go = node.gameObject;
            NodeGo = node_go;
            if (node_go != null)
            {
                Utility.SetActiveObject(node_go, false);
                Transform numTrans = node_go.transform.Find("Label");
                if (numTrans != null)
                {
                    LabelNum = numTrans.gameObject.GetComponent<UILabel>();
                }
            }

        }

        public void SetActive(bool active)
        {
            Utility.SetActiveObject(NodeGo, active);
        }

        public void SetValue(string text)
        {
            if (LabelNum != null)
            {
                LabelNum.text = text;
            }
        }

        public void SetValue(float val)
        {
            SetValue(((int)val).ToString());
        }
    }
}
