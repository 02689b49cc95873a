/*
 * Shown when a battle ends: one second after opening it closes itself and opens the settlement
 * window. Clicks go straight to the base handler.
 */
using UnityEngine;

public class BattleEndWindow : SingletonWindow<BattleEndWindow>
{
    protected override void OnRegisterComponents()
    {
    }

    protected override void OnOpen(params object[] Parameters)
    {
        base.OnOpen(Parameters);
        Utility.DelayFinish(1f, delegate (object[] value)
        {
            Close();
            SingletonWindow<BattleSettlementWindow>.Get().Open();
        }, true, null);
    }

    protected override void OnClick(string path, UnityEngine.GameObject gameObj)
    {
        base.OnClick(path, gameObj);
    }
}
