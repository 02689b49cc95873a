/*
 * Grows the fillAmount of a UISprite or UITexture from MinAmount toward MaxAmount by a fixed step
 * each frame. DoInit finds the component and resets the fill to MinAmount; Update adds the step
 * until the amount reaches MaxAmount, then holds it there.
 */
using UnityEngine;

public class AutoFilledAmount : MonoBehaviour {
	
	/// <summary>
	/// 最小填充百分比
	/// </summary>
	public float MinAmount ;
	
	/// <summary>
	/// 最大填充百分比
	/// </summary>
	public float MaxAmount = 1f;
	
	/// <summary>
	/// 填充时间，默认为0.5f, 一般倾向于«多长时间把之前的HP绿光全部自动填充完。
	/// </summary>
	public float UseTime = 0.5f;
	
	/// <summary>
	/// Whichever component DoGetUIComponent found; while null, the per-frame fill does nothing.
	/// </summary>
	UIBasicSprite _sprite;// UITexture
	bool _isLoad;
	
	EUIComType m_uiComType ;
	bool mIsNeedSetType = false;
	
	// Use this for initialization
	void Start () 
	{
		_isLoad = false;
		DoInit();
	}
	
	/************************************************************************/	
	/* 和游戏流程有关系的代码                                               */
	/************************************************************************/	
	
	// Update is called once per frame
	void Update () 
	{
		_SetAutoFilledAmount();
	}
	
	public void DoInit()
	{
		if(!_isLoad)
		{
			DoGetUIComponent();
		}
		
		if(_sprite == null)
		{
			SingletonMonoBehavior<Logger>.instance.Error ( "错误，没有UISprite组件 {0} !\n" ,gameObject.name) ; 
			return;
		}
		
		_sprite.fillAmount = MinAmount;
	}
	
	
	/************************************************************************/	
	/* 辅助函数(1)                                                           */
	/************************************************************************/	
	void DoGetUIComponent()
	{
		// Set before the lookup, so a missing component is searched for only once and later frames
		// just return.
		_isLoad = true;
		// With a forced type only that component is looked up; otherwise UISprite is tried first
		// and UITexture is the fallback.
		if(mIsNeedSetType)
		{
			if(m_uiComType == EUIComType.Type_UISprite)
			{
				_sprite = GetComponent<UISprite>();
			}
			else if( m_uiComType == EUIComType.Type_UITexture )
			{
				_sprite = GetComponent<UITexture>();
			}
		}
		else
		{
			_sprite = GetComponent<UISprite>();
			if(null == _sprite)
			{
				_sprite = GetComponent<UITexture>();
			}
		}
	}
	
	
	/************************************************************************/	
	/* 辅助函数(2)                                                         */
	/************************************************************************/	
	
	// 根据时间慢慢自动的填充
	void _SetAutoFilledAmount()
	{
		if(!_isLoad)
		{
			DoGetUIComponent();
			if(_sprite == null)
			{
				SingletonMonoBehavior<Logger>.instance.Error ( "错误，没有UISprite组件 {0} !\n" ,gameObject.name) ; 
				return;
			}
		}
		
		if(null == _sprite)
		{
			return;
		}
		
		// The step counts frames, not time: MaxAmount 1 and UseTime 0.5 give 0.025 per frame,
		// reaching full after 40 frames.
		float addAmount = MaxAmount / UseTime / 80f ;
		
		if(_sprite.fillAmount < MaxAmount)
		{
			_sprite.fillAmount += addAmount;
		}
		else
		{
			// Pins the amount at MaxAmount, which also trims any overshoot from the last step.
			_sprite.fillAmount = MaxAmount;
		}
		
	}
}
