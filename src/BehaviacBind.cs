/*
 * A behaviac agent component that, on Awake, sets itself as the static instance, initializes the
 * agent and BehaviacManager (logging if init fails), then binds itself under "BehaviacBind".
 */
using UnityEngine;


using behaviac;

[behaviac.TypeMetaInfo("BehaviacBind", "BehaviacBind -> Agent"), AddComponentMenu("Game/BehaviacBind")]
public class BehaviacBind : behaviac.Agent
{
    public static BehaviacBind instance = null;
    private void Awake()
    {
		instance = this;
		
		Init();

        bool bOk = false;

        bOk = Singleton<BehaviacManager>.instance.Init();
        if (!bOk)
        {
            Debug.LogError("behaviac manager init failed!");
        }

		Agent.BindInstance(this, "BehaviacBind");
    }
}
