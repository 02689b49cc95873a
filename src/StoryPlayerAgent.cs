/*
 * Each frame, forwards Update and its delta time to the assigned StoryMainPlayer's OnUpdate, and
 * does nothing while none is assigned.
 */
using UnityEngine;

public class StoryPlayerAgent : MonoBehaviour {

    [System.NonSerialized]
    public StoryMainPlayer PlayerRoot;

    void Update()
    {
        if (PlayerRoot != null)
        {
            PlayerRoot.OnUpdate(Time.deltaTime);
        }
    }

    void OnDestory()
    {
        PlayerRoot = null;
    }
}
