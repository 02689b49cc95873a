/*
 * Holds an array of bone name strings on a GameObject and has no behavior.
 */
using UnityEngine;

public class BoneInfo : MonoBehaviour {
	
	public string[] BoneArray = null;
}
