using UnityEngine;
public class TriggerBind : MonoBehaviour
{
	public uint 		TriggerID;
	public uint[]		TriggerUnit;

	private GameActor	mTrigger;

	void OnTriggerEnter(Collider collider)
	{
		// Assumes every collider that enters is a registered GameActor; anything else makes the
		// call below throw.
		mTrigger = Singleton<GameUnitMgr>.instance.Get_GameUnit(collider.gameObject) as GameActor;
		mTrigger.ApplyTriggerFunc(TriggerID, GameDef.ETriggerEventType.OnEnter);
	}

	void OnTriggerStay(Collider collider)
	{
		
	}

	void OnTriggerExit(Collider collider)
	{
		mTrigger = Singleton<GameUnitMgr>.instance.Get_GameUnit(collider.gameObject) as GameActor;
		// On exit, trigger functions are stopped by exit type rather than by TriggerID.
		mTrigger.StopTroggerFunc(GameDef.ERemoveTriggerType.OnExit);
	}
}
