/*
 * Renders bloom: the frame is shrunk into a quarter-size temporary buffer, run through shader
 * passes 2 and 3 between two such buffers, then bound as _Bloom while pass 4 composes the
 * full-size source into the destination.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Custom/Bloom")]
public class CBloom : ImageEffectBase
{

    private float AgonyTint = 0.0f;

    public float Intensity = 0.51f;

    public Color ColorMix = Color.white;

    public float ColorMixBlend = 0.47f;


    protected override void Start()
    {
        if (shader == null)
        {
            shader = Shader.Find("Custom/PostProcess/Bloom");
        }
        base.Start();
    }

   

    private void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        RenderTexture ti = RenderTexture.GetTemporary(source.width/4, source.height/4, 0, RenderTextureFormat.Default);
        RenderTexture t2 = RenderTexture.GetTemporary(source.width/4, source.height/4, 0, RenderTextureFormat.Default);

        
        material.SetColor("_ColorMix", ColorMix);
        // Defaults give x = 0.47 * 0.25 = 0.1175 and w = 1 - 0.51 - 0 = 0.49.
        material.SetVector("_Parameter", new Vector4(ColorMixBlend * 0.25f, 0, 0, 1 - Intensity - AgonyTint));


        // Pass 5 replaces pass 1 once AgonyTint reaches 0.5.
        Graphics.Blit(source, ti, material, AgonyTint < 0.5f ? 1 : 5);

        Graphics.Blit(ti, t2, material, 2);
        Graphics.Blit(t2, ti, material, 3);

        material.SetTexture("_Bloom", ti);
        Graphics.Blit(source, destination, material, 4);
        RenderTexture.ReleaseTemporary(ti);
        RenderTexture.ReleaseTemporary(t2);
    }
}
