/*
 * Declares an empty singleton trigger manager with no members.
 */
using UnityEngine;

public class SceneTriggerMgr : Singleton<SceneTriggerMgr> {

}
