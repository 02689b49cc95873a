/*
 * Extension methods that look up a component's GameObject in GameUnitMgr; Get_GameActor returns
 * null unless the registered unit is a GameActor.
 */
using UnityEngine;

public static class UnityExtensions
{
    public static void ClearData()
    {

    }

    public static GameUnit Get_GameUnit(this Component c)
    {
        return Singleton<GameUnitMgr>.instance.Get_GameUnit(c.gameObject);
    }

    public static GameActor Get_GameActor(this Component c)
    {
        var unit = Singleton<GameUnitMgr>.instance.Get_GameUnit(c.gameObject);

        if (unit != null && unit is GameActor)
            return (GameActor)unit;

        return null;
    }
}
