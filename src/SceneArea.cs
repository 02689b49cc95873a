/*
 * Tags an area with a surface type; None and none share one value.
 */
using UnityEngine;

public class SceneArea : MonoBehaviour {

    public enum EAreaType
    {
        none,
        None = none,
        water,
        ground,
        wood,
        sand,
        stone,
        leaves,
        shuimo
    }
    public EAreaType AreaType = EAreaType.none;
}
