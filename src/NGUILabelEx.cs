/*
 * Shows a string one character per UILabel from Labels: setting text only flags a change, and the
 * next Update hides all labels, reveals one per character, restarts each revealed label's tweeners
 * and asks any child UIGrid to reposition. Start must run first, since it builds the per-label
 * tweener lists that ResetLabel reads.
 */
using UnityEngine;

public class NGUILabelEx : MonoBehaviour{

	public UILabel[] Labels;
	public string text {
		get {
			return mText;
		}
		set {
			if (!value.Equals (mText)) {
				mMakeAsChanged = true;
			}
			mText = value;
		}
	}
	public Color color{
		set{
			for(int i = 0 ; i < Labels.Length ; ++i){
				Labels[i].color = value;
			}
		}
	}
	public class LabelExInfo{
		public UILabel label;
		public UITweener[] tweeners;
		public LabelExInfo(){
		}

		public void ResetTweeners(){
			for(int i = 0 ; i < tweeners.Length; ++i){
				UITweener tweener = tweeners [i];
				tweener.ResetToBeginning();
				tweener.PlayForward();
			}
		}
	}
	private string mText = string.Empty;

	private LabelExInfo[] mExLabels;
	private bool mMakeAsChanged = false;
	private UIGrid mGrid;

	void Start () {	
	
		for (int i = 0; i < Labels.Length; ++i) {
			GameObject gobj = Labels [i].gameObject;
			Utility.SetActiveObject (gobj, false);
		}

		mExLabels = new LabelExInfo[Labels.Length];
		for (int i = 0; i < Labels.Length; ++i) {
			mExLabels[i] = new LabelExInfo();
			mExLabels[i].label = Labels[i];
			// Passing true includes inactive children, needed because the labels were just
			// deactivated above.
			mExLabels[i].tweeners = Labels[i].gameObject.GetComponentsInChildren<UITweener>(true);
		}

		mGrid = GetComponentInChildren<UIGrid> ();
	}
	
	private void ResetLabel(){
		for (int i = 0; i < Labels.Length; ++i) {
			Utility.SetActiveObject (Labels[i].gameObject, false);
		}
		char[] texts = mText.ToCharArray ();
		for (int i = 0; i < texts.Length; ++i) {
			// Characters past the label count are dropped: with 3 labels, "12345" shows "123".
			if(i >= Labels.Length){
				continue;
			}
			Utility.SetActiveObject(mExLabels[i].label.gameObject,true);
			mExLabels[i].label.text = texts[i].ToString();
			mExLabels[i].ResetTweeners();
		}
		if(mGrid != null){
			mGrid.repositionNow = true;
		}
	}

	void Update () {
		if (mMakeAsChanged) {
			ResetLabel ();
			mMakeAsChanged = false;
		}
	}
}
