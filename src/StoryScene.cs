/*
 * Sets up the story scene's UI and reports loading progress. On init it creates five windows
 * through WindowManager, all sharing the scene's Loader. After loading it notifies StoryManager.
 */
using GD.ResouceSystem;
using UnityEngine;


public class StoryScene : GameSceneBase
{
    protected override void _OnSceneInit()
    {
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.StoryMainWindow, null, Loader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.StoryEventWindow, null, Loader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.ShopWindow, null, Loader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.MainPackageWindow, null, Loader);
        SingletonMonoBehavior<WindowManager>.instance.CreateWindowInScene(EWindowType.StoryOverWindow, null, Loader);
     
    }

    protected override void _OnSceneWasLoaded()
    {
        Singleton<StoryManager>.instance.OnSceneWasLoaded();
    }

    protected override void _OnUpdate(float deltaTime)
    {
        // Until loading is Done, copies the Loader's progress into the loading window each frame,
        // if that window exists.
        if(!Done)
        {
            if(SingletonWindow<LoadingWindow>.Get() != null)
            {
                SingletonWindow<LoadingWindow>.Get().Progress = Loader.Progress;
            }
        }
    }

    
}
