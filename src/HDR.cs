/*
 * Drives an HDR post-process shader: each frame it packs four public tuning values into the
 * shader's Param vector and applies shader pass 8 in a single blit from source to destination. The
 * temporary render targets it holds are handed back by ReleaseTempRenderTarget, which OnDisable
 * calls after the base clean-up.
 */
using System;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Custom/HDR")]
public class HDR : ImageEffectBase
{
    /// <summary>
    /// NonSerialized keeps these runtime textures out of saved scene and prefab data.
    /// </summary>
    [System.NonSerialized]
    private RenderTexture[] Luminance = new RenderTexture[6];

    private RenderTexture LastLuminance;


    [System.NonSerialized]
    private RenderTexture BrightPassSurf;

    [System.NonSerialized]
    private RenderTexture DownSampleSurf;

    [System.NonSerialized]
    private RenderTexture BloomHorizontal;
    [System.NonSerialized]
    private RenderTexture BloomVertical;

    /// <summary>
    /// Hidden from the Inspector but still serialized, so values saved in a scene override these
    /// initializers.
    /// </summary>
    [HideInInspector]
    public float GaussMean = 0.0f;

    [HideInInspector]
    public float GaussMultiplier = 0.44f;

    [HideInInspector]
    public float GaussStdDev = 0.8f;

    public float BrightThreshold = 0.35f;

    public float Exposure = 0.56f;

    public float GaussianScalar = 0.4f;

    public float LuminanceParam = 0.4f;

    public float LuminanceMaxParam = 0.8f;

    private bool Firstlastluminance = true;

    Matrix4x4 HBloomWeights = new Matrix4x4();
    Matrix4x4 HBloomOffsets = new Matrix4x4();
    Matrix4x4 VBloomWeights = new Matrix4x4();
    Matrix4x4 VBloomOffsets = new Matrix4x4();

    private int NumLuminanceSample = 4;
    float ComputeGaussianValue(float x, float mean, float std_deviation)
    {
        // Normal probability density; with mean 0 and std_deviation 0.8, x = 0 gives 1 / sqrt(2π ×
        // 0.64) ≈ 0.499.
        return (1.0f / Mathf.Sqrt(2.0f * Mathf.PI * std_deviation * std_deviation)) * Mathf.Exp(-(x - mean) * (x - mean) / (2.0f * std_deviation * std_deviation));
    }

    protected override void Start()
    {
        if (shader == null)
        {
            shader = Shader.Find("Custom/PostProcess/HDR");
        }
        base.Start();
    }
    protected override void OnDisable()
    {
        base.OnDisable();
        ReleaseTempRenderTarget();
    }

    public void ReleaseTempRenderTarget()
    {
        for (int i = 0; i < Luminance.Length; ++i)
        {
            RenderTexture.ReleaseTemporary(Luminance[i]);
            // Nulling each slot after release keeps a later call from releasing the same texture
            // again.
            Luminance[i] = null;
        }
        RenderTexture.ReleaseTemporary(BrightPassSurf);
        BrightPassSurf = null;

        RenderTexture.ReleaseTemporary(DownSampleSurf);
        DownSampleSurf = null;

        RenderTexture.ReleaseTemporary(BloomHorizontal);
        BloomHorizontal = null;

        RenderTexture.ReleaseTemporary(BloomVertical);
        BloomVertical = null;
    }

     void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Defaults send (0.56, 0.4, 0.4, 0.8).
        material.SetVector("Param", new Vector4(Exposure, GaussianScalar, LuminanceParam, LuminanceMaxParam));
        Graphics.Blit(source, destination, material, 8);
    }
}
