using UnityEngine;

public class MulUITween : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
		// Only this object and its direct children are reset; deeper descendants are left as they
		// are.
		Utility.ResetUITweeners (gameObject);
		for (int i = 0; i < transform.childCount; ++i){
			Utility.ResetUITweeners (transform.GetChild(i).gameObject);
		}
	}

	void OnEnable(){
		Utility.ResetUITweeners (gameObject);
		for (int i = 0; i < transform.childCount; ++i){
			Utility.ResetUITweeners (transform.GetChild(i).gameObject);
		}
	}

	// Update is called once per frame
	void Update () {
	
	}
}
