/*
 * Registers this GameObject's SceneObject with the unit manager once, using the inspector TableID;
 * IsCreated makes later Create calls do nothing.
 */
using UnityEngine;

public class SceneObjectCreateHelper : MonoBehaviour
{
    [HideInInspector]
    public bool IsCreated = false;
    public int TableID = -1;

    public void Create()
    {
        if (IsCreated) { return; }
        var unit = gameObject.ScriptGet<SceneObject>();
        unit.UnitType = GameDef.EUnitType.SceneObject;
        unit.TableID = TableID;
        unit.SetCacheTransform();
        Singleton<GameUnitMgr>.instance.RegisterGameUnit(unit);
        IsCreated = true;
    }
}
