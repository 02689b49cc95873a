/*
 * Tracks every live game unit in a dictionary keyed by its GameObject. Alongside it, it keeps a
 * hit list of the unit types that take part in hits, plus single references to the local player
 * and the current monster. The table-ID overload of CreateGameUnit maps role type and subtype to
 * an EUnitType. The typed overload then creates or spawns the GameObject, adds the component and
 * registers it, and for some types calls OnCreate. RemoveGameUnit drops a unit from both
 * collections, and Clear destroys every registered object and resets the state between battles.
 */
using System.Collections.Generic;
using UnityEngine;
using static GameDef;

// 角色单位管理类
public class GameUnitMgr : Singleton<GameUnitMgr>
{
    /// <summary>
    /// Template handed to PoolManager when spawning bullets; Clear destroys it.
    /// </summary>
    public GameObject EmptyBulletGo;
    /// <summary>
    /// Template for energy-loot spawns; also destroyed by Clear.
    /// </summary>
    public GameObject EmptyEnergeGo;
    public GameObject EmptyStrategyGo;

    // 其中只有一个MainPlayer
    private MainPlayer mPlayer = null;

    private Monster mMonster = null;

    // { cached game unit object , gameunit }
    private Dictionary<GameObject, GameUnit> mUnits = new Dictionary<GameObject, GameUnit>();
    /// <summary>
    /// Units of type Bullet, MainPlayer, Monster or SceneObject in registration order; Actor and
    /// EnergeLoot units are registered but never added here.
    /// </summary>
    private List<GameUnit> mHitUnits = new List<GameUnit>();

    public GameUnitMgr()
    {
    }

    public MainPlayer Get_LocalPlayer()
    {
        return mPlayer;
    }

    public List<GameUnit> HitUnits
    {
        get { return mHitUnits; }
    }

    public void Set_LocalPlayer(MainPlayer val)
    {
        mPlayer = val;
    }

    public Monster Get_Monster
    {
        get { return mMonster; }
    }

    public void Set_Monster(Monster val)
    {
        mMonster = val;
    }

    public Dictionary<GameObject, GameUnit> Get_AllUnits()
    {
        return mUnits;
    }

    public GameUnit Get_GameUnit(GameObject go)
    {
        // Returns null for objects never registered or already removed.
        if (mUnits.ContainsKey(go))
        {
            return mUnits[go];
        }

        return null;
    }

    public GameUnit FindGameUnitByID(string id)
    {
        // Linear scan in dictionary enumeration order; if several units share an ID, which one
        // comes back is not defined.
        foreach (var e in mUnits)
        {
            if (e.Value.ID == id)
            {
                return e.Value;
            }
        }

        return null;
    }

    // 清理一次战场
    public void Clear()
    {
        mHitUnits.Clear();
        mPlayer = null;
        mMonster = null;

        Utility.Destroy( EmptyBulletGo );
        Utility.Destroy( EmptyEnergeGo );

        //销毁所有角色
        var list = GD.ResouceSystem.ListPool<GameObject>.Get();
        // Keys are copied to a pooled list first, so destruction does not enumerate mUnits while
        // it is being cleared.
        list.AddRange(mUnits.Keys);
        mUnits.Clear();

        for (int i = 0; i < list.Count; i++)
        {
            var go = list[i];
            // Unity's bool conversion skips objects already destroyed elsewhere.
            if (go)
            {
                Utility.Destroy(go);
            }
        }

        GD.ResouceSystem.ListPool<GameObject>.Release(list);
    }

    public void RegisterGameUnit(GameUnit ut)
    {
        // A second registration of the same GameObject is ignored, so the hit list never gets a
        // duplicate.
        if (mUnits.ContainsKey(ut.gameObject))
        {
            return;
        }

        mUnits.Add(ut.gameObject, ut);
        if (ut.UnitType == EUnitType.Bullet || 
            ut.UnitType == EUnitType.MainPlayer ||
            ut.UnitType == EUnitType.Monster ||
            ut.UnitType == EUnitType.SceneObject)
        {
            mHitUnits.Add(ut);
        }
    }

    public void RemoveGameUnit(GameUnit ut)
    {
        // Only unregisters; the GameObject is left for the caller to destroy or return to its
        // pool.
        mUnits.Remove(ut.gameObject);
        mHitUnits.Remove(ut);
    }

    public bool CheckBulletCount(int tableId, EUnitCamp camp =  EUnitCamp.EUC_SELF)
    {
        // False when the role or its linked bullet table is missing; true when maxCount is 0 or
        // less, meaning no cap.
        var t = data_RoleBaseManager.instance.Find((uint)tableId);
        if (t == null)
        {
            return false;
        }

        var bullet = BulletBaseManager.instance.Find(t.linkId);
        if (bullet != null)
        {
            if (bullet.maxCount > 0)
            {
                int count = 0;
                foreach (var info in mUnits)
                {
                    if (info.Value.UnitType == EUnitType.Bullet)
                    {
                        BulletUnit bt = info.Value as BulletUnit;
                        // Counts live bullets of the same camp and bullet baseId; with maxCount 3,
                        // two such bullets allow another and three do not.
                        if (bt.Camp == camp && bt.BulletTable.baseId == bullet.baseId)
                        {
                            count++;
                        }
                    }
                }

                if (count >= bullet.maxCount)
                {
                    return false;
                }

                return true;
            }

            return true ;
        }

        return false ;
    }

    public GameUnit CreateGameUnit(int tableId, SceneLoader loader = null)
    {
        var information = data_RoleBaseManager.instance.Find((uint) tableId);
        if (information == null)
        {
            return null;
        }

        switch ((EUnitMainType)information.roleType)
        {
            // 神将
            case EUnitMainType.exsummon:
            {
                // Subtype 1 summons are created as bullets without the loader; every other subtype
                // becomes an Actor.
                if (information.roleSubtype == 1)
                {
                    return CreateGameUnit(EUnitType.Bullet, tableId);
                }

                return CreateGameUnit(EUnitType.Actor, tableId, loader);
            }

            // 战斗携带战利品
            case EUnitMainType.loot:
            {
                // Only subtype 1 loot is handled, as energy loot; other subtypes are logged and
                // yield null.
                if (information.roleSubtype == 1)
                {
                    return CreateGameUnit(EUnitType.EnergeLoot, tableId);
                }

                SingletonMonoBehavior<Logger>.instance.Error("创建失败，没有处理的角色子类型 ： {0} {1}!\n", information.roleType, information.roleSubtype);
                return null;
            }

            default:
                SingletonMonoBehavior<Logger>.instance.Error("创建失败，没有处理的角色类型 ： {0}!\n", (EUnitMainType)information.roleType);
                return null;
        }
    }

    public GameUnit CreateGameUnit(EUnitType type ,int tableId,  SceneLoader loader = null)
    {
        data_RoleBase roleBase = null;
        data_Monster monsterBase = null;
        // Monsters are looked up in the monster table, every other type in the role table.
        if (type == EUnitType.Monster)
        {
            monsterBase = data_MonsterManager.instance.Find((uint) tableId);
        }
        else
        {
            roleBase = data_RoleBaseManager.instance.Find((uint) tableId);
        }

        if (roleBase == null && monsterBase == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("错误的角色ID : {0}!\n", tableId);
            return null;
        }

        GameObject go = null;
        GameUnit ut = null;
        if (type == EUnitType.Actor)
        {
            go = new GameObject(Utility.GetWordString(roleBase.nameIndex));
            var act = go.AddComponent<GameActor>();

            act.UnitType = type;
            act.TableID = tableId;
            act.Name = Utility.GetWordString(roleBase.nameIndex);

            // Registered before OnCreate, so the unit can already be found through this manager
            // while it initialises.
            RegisterGameUnit(act);
            act.OnCreate(loader);
            ut = act;
        }
        else if (type == EUnitType.Monster)
        {
            go = new GameObject(Utility.GetWordString(monsterBase.nameIndex));
            var mt = go.AddComponent<Monster>();

            mt.UnitType = type;
            mt.TableID = tableId;
            mt.Name = Utility.GetWordString(monsterBase.nameIndex);

            RegisterGameUnit(mt);
            // Replaces any previously tracked monster; only the latest one is kept.
            Set_Monster(mt);

            mt.OnCreate(loader);
            ut = mt;
        }
        else if (type == EUnitType.MainPlayer)
        {
            go = new GameObject(Utility.GetWordString(roleBase.nameIndex));
            var mt = go.AddComponent<MainPlayer>();

            mt.UnitType = type;
            mt.TableID = tableId;
            mt.Name = Utility.GetWordString(roleBase.nameIndex);

            RegisterGameUnit(mt);
            Set_LocalPlayer(mt);

            mt.OnCreate(loader);
            ut = mt;
        }
        else if (type == EUnitType.SceneObject)
        {
            go = new GameObject(Utility.GetWordString(roleBase.nameIndex));
            var so = go.AddComponent<SceneObject>();
            so.UnitType = type;
            so.TableID = tableId;
            so.Name = Utility.GetWordString(roleBase.nameIndex);

            // Scene objects are registered but get no OnCreate call and no loader.
            RegisterGameUnit(so);
            ut = so;
        }
        else if (type == EUnitType.Bullet)
        {
            // Bullets and energy loot reuse pooled objects built from the template GameObjects,
            // and are activated only after registration.
            go = Singleton<PoolManager>.instance.Spawn(PoolManager.PoolFlag.actor, "_BulletEmpty", EmptyBulletGo);
            var bt = Utility.ScriptGet<BulletUnit>(go);

            bt.UnitType = type;
            bt.SetCacheTransform();
            bt.TableID = tableId;
            bt.Name = Utility.GetWordString(roleBase.nameIndex);

            RegisterGameUnit(bt);
            go.SetActive(true);
            ut = bt;
        }
        else if (type == EUnitType.EnergeLoot)
        {
            go = Singleton<PoolManager>.instance.Spawn(PoolManager.PoolFlag.actor, "_EnergeLootEmpty", EmptyEnergeGo);
            var eg = Utility.ScriptGet<EnergeLoot>(go);

            eg.UnitType = type;
            eg.TableID = tableId;
            eg.Name = Utility.GetWordString(roleBase.nameIndex);

            RegisterGameUnit(eg);
            go.SetActive(true);
            ut = eg;
        }

        // Null for any type not handled above, even when the table lookup succeeded.
        return ut;
    }

    // 返回锁定的目标
    public GameActor FindNearestEnemyUnit(GameActor unit)
    {
        // Does no search over mUnits and no distance check: the result is the actor's current
        // locked target, possibly null.
        return unit.LockedTarget;
    }
}
