/// <summary>
/// 背景音乐播放管理 一般 场景会用到 如果结束需要手动释放FModAutio资源
/// </summary>
public class FModAudioManager : Singleton<FModAudioManager>
{
    protected FMOD.Studio.EventInstance mBgm;

    public FModAudioManager()
    {

    }

    /// <summary>
    /// 播放背景音乐
    /// </summary>
    /// <param name="assetName"></param>
    public void PlayBgm(string assetName)
    {
        // Only one music instance exists. Starting a new one fades out and releases the previous
        // one.
        StopBgm();
        mBgm = FMOD_StudioSystem.instance.GetEvent(assetName);
        if (mBgm != null)
        {
            mBgm.start();
        }
    }

    /// <summary>
    /// 停止背景音乐
    /// </summary>
    public void StopBgm(FMOD.Studio.STOP_MODE stopMode = FMOD.Studio.STOP_MODE.ALLOWFADEOUT)
    {
        // The instance is stopped, released and set to null, so repeated calls do nothing.
        if (mBgm != null)
        {
            mBgm.stop(stopMode);
            mBgm.release();
            mBgm = null;
        }
    }

    /// <summary>
    /// 清除FModAudio
    /// </summary>
    public void Clear()
    {
        StopBgm();
    }
}
