using UnityEngine;

/// <summary>
/// An asset loaded by SceneLoader.
/// </summary>
public class AssetBundleData
{
    public AssetBundleData(Object asset)
    {
        Asset = asset;
    }

    /// <summary>The loaded original.</summary>
    public Object Asset { get; private set; }

    /// <summary>A new instance of the asset in the scene; null when it is not a GameObject.</summary>
    public GameObject Instantiate()
    {
        return Asset == null ? null : Object.Instantiate(Asset) as GameObject;
    }
}
