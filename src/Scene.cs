/*
 * Loads a battle scene by its SceneBase id through a SceneLoader and prepares it once loading
 * completes. Switch queues the scene, the battle_state entry and the battle and battle-end windows
 * on one loader. OnUpdate must be called each frame for loading to progress. The completion
 * callback starts the scene's FMOD music, rebinds shaders in the editor, quiets A* output, runs
 * scene object helpers and then calls the caller's callback; Clear stops and releases the music.
 */
using FMODUnity;
using UnityEngine;

public class Scene
{
    private SceneBase mtable;
    private FMOD.Studio.EventInstance mSceneBgm;
    private SceneLoader mloader = new SceneLoader();
    public FMOD.Studio.EventInstance SceneBgm
    {
        get{ return mSceneBgm;}
        set { mSceneBgm = value; }
    }

	public SceneBase table 
	{
		get { return mtable; }
		set { mtable = value; }
	}
	
    public void Switch(int sid, Utility.VoidDelegate OnLoadedCallback)
    {	
        // An unknown id logs an error and returns without touching the loader or calling
        // OnLoadedCallback.
        SceneBase tb = SceneBaseManager.instance.Find((uint)sid);
        if (tb == null)
        {
            SingletonMonoBehavior<Logger>.instance.Error("找不到场景配置 ： {0} !\n", sid);
            return;
        }
		Singleton<BattleNormalMgr>.instance.CurrentScene = tb;
        // Reset empties any earlier queue before the new pushes.
        mloader.Reset();
        mloader.Push(tb.name, null);
        mloader.Push("battle_state", null);
		SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.BattleWindow, null, mloader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.BattleEndWindow, null, mloader);
        // Assigned before StartDownload so it is in place when the loader completes.
        mloader.CompletedCallBack = delegate
        { 
            mSceneBgm = FMOD_StudioSystem.instance.GetEvent(tb.bgm);

            if (mSceneBgm != null)
            {
                mSceneBgm.start();
            }
           
            // Editor only: each renderer's shared materials and the skybox get their shader
            // replaced by the one Shader.Find returns for the same name.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.OSXEditor)
            {
                GameObject[] gos = (GameObject[])Resources.FindObjectsOfTypeAll(typeof(GameObject));
                foreach (GameObject go in gos)
                {
                    Renderer[] Renderers = go.GetComponentsInChildren<Renderer>();
                    foreach (Renderer r in Renderers)
                    {
                        foreach (Material m in r.sharedMaterials)
                        {
                            if (m != null && m.shader != null)
                            {
                                string sname = m.shader.name;
                                m.shader = Shader.Find(sname);
                            }
                        }
                    }
                }
                if (RenderSettings.skybox != null)
                {
                    RenderSettings.skybox.shader = Shader.Find(RenderSettings.skybox.shader.name);
                }
            }
            if (AstarPath.active != null)
            {
                AstarPath.active.showGraphs = false;
                AstarPath.active.logPathResults = global::PathLog.OnlyErrors;
            }
            // FindObjectsOfTypeAll also returns inactive objects, so every helper found gets
            // Create called.
            SceneObjectCreateHelper[] sceneHelper = Resources.FindObjectsOfTypeAll<SceneObjectCreateHelper>();
            for (int i = 0; i < sceneHelper.Length;i++ )
            {
                sceneHelper[i].Create();
            }
            if (OnLoadedCallback != null)
            {
                OnLoadedCallback();
            }
        };
        mloader.StartDownload();
    }

    public void OnUpdate(float deltaTime)
    {
        mloader.Update();
    }

    public void Clear()
    {
        if (SceneBgm != null)
        {
            // ALLOWFADEOUT lets the music fade before release frees the instance.
            SceneBgm.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            SceneBgm.release();
        }
    }
}
