/*
 * Relays Unity's OnBecameVisible and OnBecameInvisible messages for this object's renderer to
 * delegates set by other code, skipping any delegate left null.
 */
using UnityEngine;

public class RendererListener : MonoBehaviour
{
    public Utility.VoidDelegate OnBecameInvisibleCallback;
    public Utility.VoidDelegate OnOnBecameVisibleCallback;

    void OnBecameInvisible()
    {
        if(OnBecameInvisibleCallback != null)
        {
            OnBecameInvisibleCallback();
        }       
    }

    void OnBecameVisible()
    {
        if (OnOnBecameVisibleCallback != null)
        {
            OnOnBecameVisibleCallback();
        }
    }
}
