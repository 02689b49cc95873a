/*
 * Sets up a battle scene in three phases. At init it records the scene, registers battle_state and
 * five battle windows with the scene loader, clears and preloads action data for the current role,
 * the selected enemy and action file 100000, and preloads default equipment. After the scene loads
 * it runs the scene object helpers, rebuilds the bullet and energy loot templates, refills the
 * temp_ui and actor pools, and records each active SceneArea with its GameObject for
 * GetAreaScriptByObject. Init empties that list first, so areas from an earlier load do not carry
 * over. Clearing resets action setup, game events and all pools.
 */
using System.Collections.Generic;
using UnityEngine;
using GD.ResouceSystem;



public class BattleScene : GameSceneBase
{
    /// <summary>
    /// Pairs a SceneArea with its GameObject so a lookup can match on the GameObject alone.
    /// </summary>
    public struct SceneAreaData
    {
        public SceneArea AreaScript;
        public GameObject AreaObj;
    }

    /// <summary>
    /// Filled in _OnSceneWasLoaded and emptied in _OnSceneInit; GetAreaScriptByObject removes
    /// entries whose component has been destroyed.
    /// </summary>
    List<SceneAreaData> _areaDatas = new List<SceneAreaData>(16);
    /// <summary>
    /// Linear search that returns the area whose stored GameObject equals go, or null when no entry
    /// matches.
    /// </summary>
    public SceneArea GetAreaScriptByObject(GameObject go)
    {
        for (int i = 0; i < _areaDatas.Count; ++i)
        {
            var arenaData = _areaDatas[i];
            // Unity's overloaded == treats a destroyed component as null, so such entries are
            // removed as they are met. The --i keeps the next entry from being skipped: removing
            // index 2 of 5 moves the old index 3 into slot 2, and --i followed by ++i checks slot
            // 2 again.
            if (arenaData.AreaScript == null)
            {
                _areaDatas.RemoveAt(i);
                --i;
                continue;
            }

            if (arenaData.AreaObj.Equals(go))
            { 
                return arenaData.AreaScript; 
            }
        }
        return null;
    }

    protected override void _OnSceneInit()
    {
        Singleton<BattleNormalMgr>.instance.CurrentScene = table;


        // Registers battle_state with the loader; the same name is prespawned into the temp_ui
        // pool in _OnSceneWasLoaded.
        mloader.Push("battle_state", null);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.BattleWindow, null, mloader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.BattleChaseWindow, null, mloader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.BattleSettlementWindow, null, mloader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.BattleQteControlWindow, null, mloader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.BattleQteTipsWindow, null, mloader);

        // Clears before preloading so action data from an earlier battle is not mixed with this
        // one's; _OnClear clears it again on exit.
        Singleton<ActionSetupController>.instance.Clear();

        data_RoleBase role = data_RoleBaseManager.instance.Find(Singleton<UserMgr>.instance.CurRole.RoleID);

        Singleton<ActionSetupController>.instance.PreLoadActionGroupEffect(mloader, (int)role.actionId);
        Singleton<ActionSetupController>.instance.PreLoadActionFile((int)Singleton<UserMgr>.instance.CurRole.RoleID, false);

        data_Monster monster = data_MonsterManager.instance.Find((uint)Global.SelectedInfo.EnemyCharacterID);

        Singleton<ActionSetupController>.instance.PreLoadActionGroupEffect(mloader, (int)monster.actionID);
        // The flag passed to PreLoadActionFile is false for the player's role and true for the
        // enemy.
        Singleton<ActionSetupController>.instance.PreLoadActionFile(Global.SelectedInfo.EnemyCharacterID, true);

        Singleton<ActionSetupController>.instance.LoadActionFile(100000);

        Singleton<EquipPackage>.instance.PreloadDefaultEquipment(mloader);

        _areaDatas.Clear();
    }

    protected override void _OnSceneWasLoaded()
    {
        if (AstarPath.active != null)
        {
            AstarPath.active.showGraphs = false;
        }

        // FindObjectsOfTypeAll also returns inactive objects, so helpers on disabled GameObjects
        // still run Create.
        SceneObjectCreateHelper[] helpers = Resources.FindObjectsOfTypeAll<SceneObjectCreateHelper>();
        for (int i = 0; i < helpers.Length; ++i)
        {
            helpers[i].Create();
        }

        // The previous templates are destroyed before new ones are assigned below, so each load
        // leaves a single pair.
        Utility.Destroy(Singleton<GameUnitMgr>.instance.EmptyBulletGo);
        Utility.Destroy(Singleton<GameUnitMgr>.instance.EmptyEnergeGo);

        Singleton<PoolManager>.instance.ClearPool(PoolManager.PoolFlag.temp_ui);//在创建之前首先清除pool
        // Prespawns 20 copies of the battle_state original into the temp_ui pool.
        Singleton<PoolManager>.instance.PreSpawn(PoolManager.PoolFlag.temp_ui, "battle_state", GD.ResouceSystem.ResourceCenter.instance.GetOriginalObject("battle_state"), 20, false);

        Singleton<GameUnitMgr>.instance.EmptyBulletGo = new GameObject("_BulletEmpty");
        // Templates are made inactive before their component is added, so they do not run in the
        // scene themselves.
        Singleton<GameUnitMgr>.instance.EmptyBulletGo.SetActive(false);
        Singleton<GameUnitMgr>.instance.EmptyBulletGo.AddComponent<BulletUnit>();

        Singleton<GameUnitMgr>.instance.EmptyEnergeGo = new GameObject("_EnergeLootEmpty");
        Singleton<GameUnitMgr>.instance.EmptyEnergeGo.SetActive(false);
        Singleton<GameUnitMgr>.instance.EmptyEnergeGo.AddComponent<EnergeLoot>();

        //object pool for battle 
        Singleton<PoolManager>.instance.ClearPool(PoolManager.PoolFlag.actor);
        // Only the energy loot template is prespawned here, 50 copies into the actor pool; the
        // bullet template is not pooled in this method.
        Singleton<PoolManager>.instance.PreSpawn(PoolManager.PoolFlag.actor, "_EnergeLootEmpty", Singleton<GameUnitMgr>.instance.EmptyEnergeGo, 50, true);
        Singleton<PoolManager>.instance.ClearPool(PoolManager.PoolFlag.effect);

        // Unlike the helper search above, FindObjectsOfType returns only active objects, so areas
        // on disabled GameObjects are not recorded.
        SceneArea[] areas = GameObject.FindObjectsOfType<SceneArea>();
        foreach (SceneArea area in areas)
        {

            if (area == null) continue;



            var data = new SceneAreaData();
            data.AreaScript = area;
            data.AreaObj = area.gameObject;
            _areaDatas.Add(data);
        }
    }

    protected override void _OnClear()
    {
        Singleton<ActionSetupController>.instance.Clear();
        Singleton<GameEventManager>.instance.Reset();
        Singleton<PoolManager>.instance.ClearAll();
    }
};
