/*
 * Trailing-image post effect: each frame, shader pass 0 mixes the new image with the previous
 * output using fBlur. The previous output is held in a screen-sized RenderTexture, and the mix
 * becomes both the frame shown and the history for the next frame. The first frame is copied
 * straight through to seed that history.
 */
using UnityEngine;

/// <summary>
/// MotionBlur 运动模糊,模拟拖尾的视觉效果
/// 模糊效果通过采样界面上当前帧和上一帧的颜色，根据模糊系数进行插值得到
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Custom/MotionBlur")]
public class MotionBlur : UnityStandardAssets.ImageEffects.ImageEffectBase
{
    [System.NonSerialized]
    RenderTexture MotionBlurPre;
    bool bFirstMotionBlurRender = true;
    public float fBlur = 0.89f;
    protected override  void Start ()
    {

        if(null == shader)
        {
            // Assigned before base.Start so the base class finds a shader when it runs.
            shader = Shader.Find("Custom/PostProcess/MotionBlur");
        }
        base.Start();

    }
	
	 protected void OnEnable()
    {
		// Sized to the screen at enable time; the temporary blend target later copies this size
		// and format.
		MotionBlurPre = new RenderTexture(Screen.width, Screen.height, 0, RenderTextureFormat.Default);
        MotionBlurPre.hideFlags = HideFlags.DontSave;
		MotionBlurPre.filterMode = FilterMode.Bilinear;		
    }


	protected override  void OnDisable()
    {
        MotionBlurPre.Release();
        DestroyImmediate(MotionBlurPre);
		MotionBlurPre = null;
		
    }
    void OnDestroy()
    {
        if (MotionBlurPre != null)
        {
            MotionBlurPre.Release();
            DestroyImmediate(MotionBlurPre);
		    MotionBlurPre = null;
        }
		bFirstMotionBlurRender = false;
    }
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		if(bFirstMotionBlurRender)
		{
		    Graphics.Blit (source, MotionBlurPre);
		    Graphics.Blit(MotionBlurPre, destination);
			bFirstMotionBlurRender = false;
		}
		else
		{

			material.SetFloat("fBlur", fBlur);
			material.SetTexture ("BlendSampler", MotionBlurPre);
		    RenderTexture blended = RenderTexture.GetTemporary(MotionBlurPre.width, MotionBlurPre.height, 0, MotionBlurPre.format);
		    blended.filterMode = FilterMode.Bilinear;
		    Graphics.Blit (source, blended, material, 0);
		    // Copying the blend back makes this frame's output the image mixed in on the next
		    // frame.
		    Graphics.Blit(blended, MotionBlurPre);
		    Graphics.Blit(blended, destination);
		    RenderTexture.ReleaseTemporary(blended);

		}    
	}
}
