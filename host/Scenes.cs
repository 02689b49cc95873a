using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    /// <summary>
    /// The scenes' root objects, as the Unity scenes hold them: "startup" with the Driver, and "main"
    /// with the app root, its cameras, the NGUI root and the start window. Art is not built: fields
    /// left null get placeholder children from the engine stand-in.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.RegisterBuilder("startup", () => new GameObject("Driver").AddComponent<Driver>());
            SceneManager.RegisterBuilder("main", BuildMain);
        }

        private static void BuildMain()
        {
            // The app root comes first, so it wakes and starts before the rest (its execution order).
            ClientRoot root = new GameObject("ClientRoot").AddComponent<ClientRoot>();
            // The behaviour-tree binding of the start scene; it lives on with the app root.
            root.gameObject.AddComponent<BehaviacBind>();
            Camera mainCamera = new GameObject("Main Camera").AddComponent<Camera>();
            GameObject uiRoot = new GameObject("UI Root");
            uiRoot.AddComponent<UIRoot>();
            GameObject uiCamera = Child(uiRoot, "Camera");
            // In front of the UI plane (the stand-in camera is a perspective one), so widgets have a screen point.
            uiCamera.transform.localPosition = new Vector3(0f, 0f, -1f);
            uiCamera.AddComponent<UICamera>();

            root.mainCamera = mainCamera;
            root.uiCamera = uiCamera.AddComponent<Camera>();
            root.nguiRoot = uiRoot.transform;
            Object.DontDestroyOnLoad(mainCamera.gameObject);
            Object.DontDestroyOnLoad(uiRoot);

            GameObject start = Child(uiRoot, "GameStartWindow");
            GameStartWindow window = start.AddComponent<GameStartWindow>();
            window.LanguageGo = Child(start, "LanguagePanel");
            window.toggles = new UIToggle[10];
            for (int i = 0; i < window.toggles.Length; i++)
            {
                window.toggles[i] = Child(window.LanguageGo, "muban" + (i + 1)).AddComponent<UIToggle>();
            }
            Child(window.LanguageGo, "btn_sure");
            Child(window.LanguageGo, "btn_close");
            window.StartParent = Child(start, "StartParent");
            window.BtnStart = Child(window.StartParent, "btn_start");
            Text(Child(window.BtnStart, "Label"), 900001);
            Child(window.StartParent, "language");
            Text(Child(start, "Label2 (2)"), 900002);

            GameUpdateWindow update = Child(uiRoot, "GameUpdateWindow").AddComponent<GameUpdateWindow>();
            update.StartWindow = window;
            update.RootGo = Child(update.gameObject, "RootGo");
            update.ProgressSlider = Child(update.RootGo, "ProgressSlider").AddComponent<UISlider>();
            update.RootGo.SetActive(false);
        }

        /// <summary>A label that shows the text-table row of that id in the current language.</summary>
        private static void Text(GameObject go, int textId)
        {
            go.AddComponent<UILabel>();
            go.AddComponent<MulLanguageLabel>().TextID = textId;
        }

        private static GameObject Child(GameObject parent, string name)
        {
            GameObject go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
