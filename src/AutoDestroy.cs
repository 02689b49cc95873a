using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Ends an effect a fixed time after it is enabled: hands it to OnDestroyFunc (e.g. back to its
/// pool under mResName) or destroys it.
/// </summary>
public class AutoDestroy : MonoBehaviour
{
    /// <summary>Seconds from enable to the end.</summary>
    public float LifeTime = 1f;

    /// <summary>Resource name passed to OnDestroyFunc.</summary>
    public string mResName;

    /// <summary>Takes the ended effect; when null the object is destroyed.</summary>
    public Action<string, GameObject> OnDestroyFunc;

    private void OnEnable()
    {
        // A pooled effect is enabled again on each spawn, so every spawn gets the full time.
        StartCoroutine(_WaitEnd());
    }

    private IEnumerator _WaitEnd()
    {
        yield return new WaitForSeconds(LifeTime);
        if (OnDestroyFunc != null)
        {
            OnDestroyFunc(mResName, gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
