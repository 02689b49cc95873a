/*
 * On trigger entry, sets the entering unit's ZoneType to this trigger's AI type; exiting changes
 * nothing.
 */
using UnityEngine;

public class SceneTrigger : MonoBehaviour
{
    public GameDef.EAITriggerType AiTriggerType;

    GameActor mTrigger;
    private void OnTriggerEnter(Collider collider)
    {
        mTrigger = (GameActor)Singleton<GameUnitMgr>.instance.Get_GameUnit(collider.gameObject);
        mTrigger.ZoneType = AiTriggerType;
    }
    private void OnTriggerExit(Collider collider)
    {
    }
}
