/*
 * Moves its object to the extra-camera layer on entering ex mode and restores the layer recorded
 * at Start on exit, unless disabled.
 */
using UnityEngine;

public class ObjectExModeFlag : MonoBehaviour {


	private int mCacheLayer;
	// Use this for initialization
	void Start () {
		mCacheLayer = gameObject.layer;
	}
	
	public void OnEnterExMode () {
		if (!enabled)
			return;
		Utility.SetObjectLayer (this.gameObject,GameDef.EXCAMERA_LAYER);
	}

	public void OnExitExMode(){
		if (!enabled)
			return;
		Utility.SetObjectLayer (this.gameObject,mCacheLayer);
	}
}
