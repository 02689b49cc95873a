/*
 * Drives the asset update screen. Update copies the updater's DownloadProgress into the slider,
 * and StartGame hands control back to GameStartWindow's splash and hides the screen.
 */
using UnityEngine;

public class GameUpdateWindow : SingletonMonoBehavior<GameUpdateWindow>
{
    public GameObject RootGo = null;
    public UISlider ProgressSlider = null;
    public GameStartWindow StartWindow = null;
    public UILabel LabTips = null;

    public void StartGame()
    {
        if (StartWindow != null)
        {
            StartWindow.OnDownloaded();
        }

        Show(false);
    }

    /// <summary>
    /// Only RootGo is toggled, so the component itself is not switched off here.
    /// </summary>
    public void Show(bool enable)
    {
        if(RootGo != null)
        {
            RootGo.SetActive(enable);
        }
    }

    private void Start()
    {
        if (ProgressSlider != null)
        {
            ProgressSlider.value = 0;
        }
    }

    private void Update()
    {
        // The slider follows progress only in download_file and extract_file; in other stages it
        // keeps its last value.
        if(GameUpdater.AssetsUpdater.instance.Stage == GameUpdater.AssetsUpdater.EStage.download_file ||
            GameUpdater.AssetsUpdater.instance.Stage == GameUpdater.AssetsUpdater.EStage.extract_file)
        {
            if (ProgressSlider != null)
            {
                ProgressSlider.value = GameUpdater.AssetsUpdater.instance.DownloadProgress;
            }
        }
    }

    protected override void OnDestroy()
    {
        RootGo = null;
        ProgressSlider = null;
        StartWindow = null;

        base.OnDestroy();
    }
}
