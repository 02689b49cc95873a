/*
 * Holds bloom settings edited in the Inspector and copies them onto a BloomOptimized component on
 * a given camera object. It then turns that bloom on or off according to EnableBloom. An object
 * without the component is left unchanged.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;
public class FxEffectProperty : MonoBehaviour
{
    public bool EnableBloom = true;
    [Range(0.0f, 1.5f)]
    public float threshold = 0.25f;
    [Range(0f, 2.5f)]
    public float intensity = 0.75f;
    [Range(0.25f, 5.5f)]
    public float blurSize = 1.0f;
    [Range(1, 4)]
    public int blurIterations = 1;

    public BloomOptimized.BlurType blurType;

   

    public void SetCameraFxEffct(GameObject go)
    {
       
        SetBloomProperty(go);
        //设置FxCamera
        BloomOptimized bloom = go.GetComponent<BloomOptimized>();
        if (bloom)
        {
            bloom.enabled = EnableBloom;
        }
    }

    /// <summary> 
    /// 设置Bloom
    /// </summary>
    /// <param name="go"></param>
    public void SetBloomProperty(GameObject go)
    {
        BloomOptimized bloom = go.GetComponent<BloomOptimized>();
        if (bloom == null)
            return;
        // The Range attributes only limit Inspector sliders, so values assigned from code are
        // passed on as they are.
        bloom.threshold = threshold;
        bloom.intensity = intensity;
        bloom.blurSize = blurSize;
        bloom.blurIterations = blurIterations;
        bloom.blurType = blurType;
    }


}
