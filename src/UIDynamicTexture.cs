/*
 * Keeps the sibling UITexture's image tied to the component's enabled state. Enabling asks
 * ResourceCenter to load TextureName and the callback assigns it, while disabling or destroying
 * clears the image and asks ResourceCenter to remove that asset.
 */
using UnityEngine;
using GD.ResouceSystem;

public class UIDynamicTexture : MonoBehaviour
{
    private UITexture _texture;

    public UITexture GetTexture()
    {
        if(_texture == null)
        {
            _texture = this.GetComponent<UITexture>();
        }

        return _texture;
    }



    public string TextureName = string.Empty;
    public void LoadTexture()
    {
        ResourceCenter.instance.LoadTexture( TextureName, (UnityEngine.Object value) => {
            // The cast throws if the loaded object is not a Texture2D.
            GetTexture().mainTexture = (Texture2D)value;
        });
     
    }

    public void ReleaseTexture()
    {
        GetTexture().mainTexture = null;
        ResourceCenter.instance.RemoveAsset( TextureName, ResourceCenter.AssetType.texture, false );
    }

    void OnDisable()
    {
        ReleaseTexture();
    }

    void OnEnable()
    {
        LoadTexture();
    }

    void OnDestroy()
    {
        ReleaseTexture();
    }
}
