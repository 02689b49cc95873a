/*
 * Caches per-role action tables and camera groups that ResourceCenter loads as protobuf files, and
 * walks those tables to queue or pre-spawn effect assets. Role tables load lazily: GetGroupData
 * and PreLoadActionFile check _actionInfos first and fall back to LoadActionFile, which caches
 * whatever it gets, null included. Camera groups live in a separate dictionary that only
 * LoadActionSetupFile fills, so GetCameraGroupData needs that call first. PreLoadActionFile and
 * its private helpers recurse through AddUnit events and addunit script commands, so the tables of
 * spawned units are loaded as well.
 */
using System;
using System.Collections.Generic;

using GD.ResouceSystem;

using UnityEngine;

public class ActionSetupController : Singleton<ActionSetupController>
{
    /// <summary>
    /// Path template for one role's table; id 1001 gives table/1001.tbl.
    /// </summary>
    private const string ActionSingleFileFormat = "table/{0}.tbl";
    private const string CameraSetupFile = "table/action_camera.tbl";

    public int CameraGroupSize
    {
        get { return mCameras.Count; }
    }

    /// <summary>
    /// Camera groups keyed by CameraGroup.ID; neither Clear nor Reload touches them.
    /// </summary>
    private Dictionary<int, ProtoBuf.CameraGroup> mCameras = new Dictionary<int, ProtoBuf.CameraGroup>();

    /// <summary>
    /// Role action tables keyed by the id used to load them; a null value records a load that
    /// returned null, so later lookups hit that entry instead of loading again.
    /// </summary>
    private Dictionary<int, ProtoBuf.UnitActionInfo> _actionInfos = new Dictionary<int, ProtoBuf.UnitActionInfo>(12);

    /// <summary>
    /// Empties only the role tables; camera groups stay loaded.
    /// </summary>
    public void Clear()
    {
        _actionInfos.Clear();
    }

    public void LoadActionSetupFile()
    {
        // Clearing first lets this run again without duplicate keys; a repeated camera ID inside
        // the file still throws from Add.
        mCameras.Clear();

        ProtoBuf.CameraSetupInfo cameraPro = ResourceCenter.instance.LoadProtoFile<ProtoBuf.CameraSetupInfo>(CameraSetupFile);

        if ( cameraPro != null ) {
            for ( int i = 0; i < cameraPro.Cameras.Count; i++ ) {
                ProtoBuf.CameraGroup cameraGroup = cameraPro.Cameras[i];
                mCameras.Add(cameraGroup.ID, cameraGroup);
            }
        }
    }

    public void Reload()
    {
        _actionInfos.Clear();

        // Fills the cache in bulk from one table of all units, unlike the one-file-per-role path
        // in LoadActionFile; a repeated unit ID throws from Add.
        ProtoBuf.ActionSetupInfo actionSetup = ResourceCenter.instance.LoadProtoFile<ProtoBuf.ActionSetupInfo>("table/action_setup.tbl");
        if ( actionSetup == null ) {
            return;
        }

        for ( int i = 0; i < actionSetup.Units.Count; i++ ) {
            _actionInfos.Add(actionSetup.Units[i].ID, actionSetup.Units[i]);
        }
    }

    public ProtoBuf.CameraGroup GetCameraGroupData(int CameraID)
    {
        // The indexer throws KeyNotFoundException for an ID that LoadActionSetupFile did not load.
        return mCameras[CameraID];
    }

    /// <summary>
    /// index is matched against GroupNum, not list position: with groups numbered 0, 2 and 5, index
    /// 2 returns the second entry and index 1 returns null.
    /// </summary>
    public ProtoBuf.ActionGroupData GetGroupData(int roleID, int index)
    {
        ProtoBuf.UnitActionInfo act_pro = null;
        if ( !_actionInfos.TryGetValue(roleID, out act_pro) ) {
            act_pro = LoadActionFile(roleID);
        }

        // A role whose action file is missing has no groups.
        if ( act_pro == null ) {
            return null;
        }

        int actionNum = act_pro.ActionGroupList.Count;
        for ( int i = 0; i < actionNum; ++i ) {
            if ( act_pro.ActionGroupList[i].GroupNum == index ) {
                return act_pro.ActionGroupList[i];
            }
        }

        return null;
    }

    public void PreLoadActionGroupEffect(SceneLoader loader, int roleID, int index = 0)
    {
        // The group is looked up, and its table possibly loaded, before the loader null check, so
        // a null loader still warms the cache; paths from PlayEffect events and both effects of
        // every attack are pushed without deduplication.
        ProtoBuf.ActionGroupData act_group = GetGroupData(roleID, index);
        if ( act_group == null ) {
            Logger.instance.Error("找不到动作组 {0} - {1} !\n", roleID, index);
            return;
        }

        if ( loader == null ) {
            return;
        }

        int actionNum = act_group.ActionDataList.Count;
        for ( int i = 0; i < actionNum; ++i ) {
            ProtoBuf.ActionData actionData = act_group.ActionDataList[i];
            int eventNum = actionData.EventList.Count;
            for ( int j = 0; j < eventNum; ++j ) {
                ProtoBuf.ActionEventData evt = actionData.EventList[j];
                int evtType = evt.EventDetailData.EventType;
                if ( evtType == (int) ActionCommon.EEventType.PlayEffect ) {
                    string effectPath = evt.EventDetailData.EffectName;
                    loader.Push(effectPath, null);
                }
            }

            int atkNum = actionData.AttackDefList.Count;

            for ( int j = 0; j < atkNum; ++j ) {
                ProtoBuf.AttackDefData atkData = actionData.AttackDefList[j];
                loader.Push(atkData.HitedEffect, null);
                loader.Push(atkData.SelfEffect, null);
            }
        }
    }

    /// <summary>
    /// Used as a set of effect paths by PreSpawnActionGroupEffect; the byte values carry nothing.
    /// </summary>
    private readonly Dictionary<string, byte> _searchDic = new Dictionary<string, byte>(128);

    //预生成特效
    public void PreSpawnActionGroupEffect(int roleID, int index)
    {
        ProtoBuf.ActionGroupData act_group = GetGroupData(roleID, index);
        if ( act_group == null ) {
            Logger.instance.Error("找不到动作组 {0} - {1} !\n", roleID, index);
            return;
        }

        // The set collapses repeats, so each path is pre-spawned once per call even when several
        // events or attacks name it.
        _searchDic.Clear();

        int actionNum = act_group.ActionDataList.Count;
        for ( int i = 0; i < actionNum; ++i ) {
            ProtoBuf.ActionData actionData = act_group.ActionDataList[i];
            int eventNum = actionData.EventList.Count;
            for ( int j = 0; j < eventNum; ++j ) {
                ProtoBuf.ActionEventData evt = actionData.EventList[j];
                
                string effectPath = evt.EventDetailData.EffectName;

                if ( evt.EventDetailData.EventType != (int) ActionCommon.EEventType.PlayEffect ) {
                    continue;
                }

                if ( _searchDic.ContainsKey(effectPath) ) {
                    continue;
                }

                _searchDic.Add(effectPath,0);
            }

            int atkNum = actionData.AttackDefList.Count;

            for ( int j = 0; j < atkNum; ++j ) {
                ProtoBuf.AttackDefData atkData = actionData.AttackDefList[j];
                if ( !_searchDic.ContainsKey(atkData.SelfEffect) ) {
                    _searchDic.Add(atkData.SelfEffect, 0);
                }

                if ( !_searchDic.ContainsKey(atkData.HitedEffect) ) {
                    _searchDic.Add(atkData.HitedEffect, 0);
                }
            }
        }

        // Each distinct path is pre-spawned into the effect pool with the original object fetched
        // from ResourceCenter.
        Dictionary<string, byte>.Enumerator it = _searchDic.GetEnumerator();
        while ( it.MoveNext() ) {
            string effectPath = it.Current.Key;
            PoolManager.instance.PreSpawn(PoolManager.PoolFlag.effect, effectPath, GD.ResouceSystem.ResourceCenter.instance.GetOriginalObject(effectPath), 1, true);
        }

        // Emptied again so the shared set holds no paths between calls.
        _searchDic.Clear();
    }

    /// <summary>Roles whose preload is running.</summary>
    private readonly HashSet<int> _preloadingRoles = new HashSet<int>();

    /// <summary>
    /// Monsters resolve through data_MonsterManager and other roles through data_RoleBaseManager; a
    /// positive action id redirects to another table, else the role's own id names the file, and
    /// every group of that table is walked for units to preload.
    /// </summary>
    public void PreLoadActionFile(int roleID, bool monster)
    {
        if ( monster ) {
            data_Monster monsterData = data_MonsterManager.instance.Find((uint) roleID);
            if ( monsterData == null ) {
                return;
            }

            int searchRoleId = roleID;

            // For example, monster 3001 with actionID 50 loads table/50.tbl; with actionID 0 it
            // loads table/3001.tbl.
            if ( monsterData.actionID > 0 ) {
                searchRoleId = (int) monsterData.actionID;
            }

            ProtoBuf.UnitActionInfo act_pro = null;
            if ( !_actionInfos.TryGetValue(searchRoleId, out act_pro) ) {
                act_pro = LoadActionFile(searchRoleId);
            }

            if ( act_pro == null ) {
                return;
            }

            int actionNum = act_pro.ActionGroupList.Count;
            for ( int i = 0; i < actionNum; ++i ) {
                ProtoBuf.ActionGroupData act_group = act_pro.ActionGroupList[i];
                _PreLoadGroupActionFile(act_group);
            }
        }
        else {
            data_RoleBase roleData = data_RoleBaseManager.instance.Find((uint) roleID);
            if ( roleData == null ) {
                return;
            }

            int searchRoleId = roleID;

            if ( roleData.actionId > 0 ) {
                searchRoleId = (int) roleData.actionId;
            }

            ProtoBuf.UnitActionInfo act_pro = null;
            if ( !_actionInfos.TryGetValue(searchRoleId, out act_pro) ) {
                act_pro = LoadActionFile(searchRoleId);
            }

            // A role whose preload is already running (a unit that spawns itself, directly or
            // through others) is not preloaded again.
            if ( act_pro == null || !_preloadingRoles.Add(roleID) ) {
                return;
            }

            int actionNum = act_pro.ActionGroupList.Count;
            for ( int i = 0; i < actionNum; ++i ) {
                ProtoBuf.ActionGroupData act_group = act_pro.ActionGroupList[i];
                _PreLoadGroupActionFile(act_group);
            }

            // Removed after the walk, so a later top-level call can preload this role again; the
            // guard is keyed by roleID, not searchRoleId.
            _preloadingRoles.Remove(roleID);
        }
    }

    /// <summary>
    /// Loads table/{actid}.tbl and caches it under actid, null included; callers check the cache
    /// first because Add throws if actid is already present.
    /// </summary>
    public ProtoBuf.UnitActionInfo LoadActionFile(int actid)
    {
        ProtoBuf.UnitActionInfo actpro = null;

        string path = string.Format(ActionSingleFileFormat, actid);

        actpro = ResourceCenter.instance.LoadProtoFile<ProtoBuf.UnitActionInfo>(path);

        _actionInfos.Add(actid, actpro);

        return actpro;
    }

    private void _PreLoadGroupActionFile(ProtoBuf.ActionGroupData gd)
    {
        int actionNum = gd.ActionDataList.Count;
        for ( int i = 0; i < actionNum; ++i ) {
            _PreLoadActionDataActionFile(gd.ActionDataList[i]);
        }
    }

    private void _PreLoadActionDataActionFile(ProtoBuf.ActionData data)
    {
        int eventNum = data.EventList.Count;
        for ( int i = 0; i < eventNum; ++i ) {
            ProtoBuf.ActionEventData evt = data.EventList[i];
            ActionCommon.EEventType t = (ActionCommon.EEventType) evt.EventDetailData.EventType;
            if ( t == ActionCommon.EEventType.AddUnit ) {
                // Spawned units are looked up as roles (monster false), and the preload recurses
                // through their action files too, once per role.
                PreLoadActionFile(evt.EventDetailData.UnitID, false);
            }
            else if ( t == ActionCommon.EEventType.ExeScript ) {
                string script = evt.EventDetailData.ScriptCmd;
                // Parses commands shaped like name(args): for addunit(1001, 2) the split gives
                // addunit and "1001, 2)", dropping the last character removes the closing
                // parenthesis, and splitting on comma and space with empties removed leaves 1001
                // and 2, so role 1001 is preloaded.
                string[] array = script.Split('(');  

                string cmd = array[0];
                string arg = array[1];
                string arg1 = arg.Remove(arg.Length - 1);

                if ( cmd.Equals("addunit") ) {
                    string[] args = arg1.Split(", ".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                    int id = int.Parse(args[0]);
                    PreLoadActionFile(id, false);
                }
            }
        }
    }
}
