/*
 * Data for a battle about to start: enemy character, scene, mode and the name of an AI tree.
 */
using UnityEngine;
using proto_bt_base;

public class BattleInfo
{
    public enum EBattleMode
    {
        normal,
        strategy
    }

    public int EnemyCharacterID;
    public int SelectedSceneID;
    public EBattleMode BattleMode;
    public string EnemyAITreeName = string.Empty;
}
