/*
 * Shows short-lived text bubbles: each call copies a hidden template panel, puts the text in its
 * label, and starts its alpha tween, timed from global setup record 0, which destroys the copy
 * when it ends.
 */
using UnityEngine;

public class BubbleWindow : SingletonWindow<BubbleWindow>
{
	UILabel m_txt_desc;
	TweenAlpha m_tween_alpha;
	string show_str = string.Empty;

	GameObject m_panel;

	protected override void OnRegisterComponents()
	{

	}
	public static void ShowBubble(string str)
	{
		// If the window exists but isn't open, the text is dropped.
		if (Get() != null)
		{
			if (Get().IsOpened)
			{
				Get().Refresh(str);
			}
		}
		else
		{
			WindowManager.instance.Create(EWindowType.BubbleWindow, () => {
				Get().Open();
				Get().Refresh(str);
			});
		}
	}

	void Refresh(string str)
	{
		if (m_panel == null)
			return;

		// The template stays hidden; each bubble is a new active copy, so bubbles can overlap.
		m_panel.SetActive(false);
		var go = NGUITools.AddChild(m_panel.transform.parent.gameObject, m_panel);
		go.SetActive(true);

		m_txt_desc = go.FindNode<UILabel>("txt_Desc");
		m_tween_alpha = go.GetComponent<TweenAlpha>();

		data_GlobalSetup setup = data_GlobalSetupManager.instance.Find(0);
		show_str = str;
		m_txt_desc.text = show_str;

		m_tween_alpha.ResetToBeginning();
		m_tween_alpha.duration = setup.bubbleTime;
		m_tween_alpha.onFinished.Clear();
		// UITweener.current is the tween that fired, so each copy destroys itself.
		m_tween_alpha.onFinished.Add(new EventDelegate(() => {
			Utility.Destroy(UITweener.current.gameObject);
		})
		);
	}


	protected override void OnInit()
	{
		base.OnInit();

		m_panel = GetComponent("Panel");
	}

	protected override void OnOpen(params object[] Parameters)
	{
		base.OnOpen(Parameters);
		
	}

	protected override void OnClose()
	{
		base.OnClose();
	}


	protected override void OnClick(string path, GameObject gameObj)
	{

	}
}
