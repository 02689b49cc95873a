using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loading screen shown while a stage switches: a progress bar with its percentage, and a picture
/// and tip drawn at random from the loading table each time it opens.
/// </summary>
public class LoadingWindow : SingletonWindow<LoadingWindow>
{
    private UISlider m_progress_bar;
    private UILabel m_lab_progress;
    private UILabel m_lab_tips;
    private UITexture m_tex_bg;

    /// <summary>Load progress from 0 to 1.</summary>
    public float Progress
    {
        set
        {
            m_progress_bar.value = value;
            m_lab_progress.text = string.Format("{0}%", (int)(value * 100f));
        }
    }

    protected override void OnInit()
    {
        m_progress_bar = GetComponent<UISlider>("progress_bar");
        m_lab_progress = GetComponent<UILabel>("lab_progress");
        m_lab_tips = GetComponent<UILabel>("lab_tips");
        m_tex_bg = GetComponent<UITexture>("tex_bg");
    }

    protected override void OnOpen(params object[] parameters)
    {
        Progress = 0f;
        List<data_Loading> rows = data_LoadingManager.instance.List;
        if (rows.Count > 0)
        {
            data_Loading row = rows[Random.Range(0, rows.Count)];
            Utility.SetUITex(m_tex_bg, row.loadingImg);
            m_lab_tips.text = Utility.GetWordString(row.loadingTxtIndex);
        }
    }
}
