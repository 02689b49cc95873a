/*
 * Relays physics trigger events to the GameActor that owns the entering or exiting collider.
 * Entering applies this TriggerID as an OnEnter event, and exiting stops trigger functions of the
 * OnExit type.
 */
using UnityEngine;
public class TriggerBind : MonoBehaviour
{
	public uint 		TriggerID;
	public uint[]		TriggerUnit;

	private GameActor	mTrigger;

	void OnTriggerEnter(Collider collider)
	{
		// Colliders that are not registered GameActors are ignored.
		mTrigger = Singleton<GameUnitMgr>.instance.Get_GameUnit(collider.gameObject) as GameActor;
		if (mTrigger != null)
			mTrigger.ApplyTriggerFunc(TriggerID, GameDef.ETriggerEventType.OnEnter);
	}

	void OnTriggerStay(Collider collider)
	{
		
	}

	void OnTriggerExit(Collider collider)
	{
		// As on entry, a collider that is not a registered GameActor is ignored.
		mTrigger = Singleton<GameUnitMgr>.instance.Get_GameUnit(collider.gameObject) as GameActor;
		if (mTrigger != null)
			mTrigger.StopTroggerFunc(GameDef.ERemoveTriggerType.OnExit);
	}
}
