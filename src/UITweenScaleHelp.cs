using UnityEngine;

/// <summary>
/// Holds the scale a button tweens to when it is selected (set per button in the prefab).
/// </summary>
public class UITweenScaleHelp : MonoBehaviour
{
    public Vector3 to = Vector3.one;
}
