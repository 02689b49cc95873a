/*
 * Sets up and tears down the behaviac workspace. Init enables logging, registers the BehaviacBind
 * instance name and creates the custom file manager. It then points the workspace at exported
 * trees under streaming assets and exports meta data to a path chosen per platform. Uninit cleans
 * the workspace up.
 */
using Network;
using behaviac;
using ProtoBuf;

public class BehaviacManager : Singleton<BehaviacManager>
{
    public string WorkspaceExportPath
    {
        get
        {
            string path = string.Empty;
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                path = "xml/btexported/";
            }
            else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                path = "xml/btexported/";
            }
            else
            {
                // Platforms other than Android and iOS get the same folder without the trailing
                // slash.
                path = "xml/btexported";
            }
            return path;
        }
    }

    private string getMetaDataPath
    {
        get
        {
            string path = string.Empty;
            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                path = "xml/btexported/";
            }
            else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                path = "xml/btexported/";
            }
            else
            {
                path = UnityEngine.Application.dataPath;
                // Elsewhere the meta data goes to a file four directories above
                // Application.dataPath, while mobile uses only a relative folder.
                path += "/../../../../resource/resources_0/xml/btexported/ProjectVMeta.xml";
            }
            return path;
        }
    }

    public bool Init()
    {
        Config.IsLogging = true;
        Agent.RegisterInstanceName<BehaviacBind>("BehaviacBind");
        new BehaviacFileManager();
        Workspace.Instance.FilePath = UnityEngine.Application.streamingAssetsPath + "/resources_0/" + WorkspaceExportPath;

        Workspace.Instance.ExportMetas(getMetaDataPath);
        // Sets the agent ID mask with all 32 bits set.
        Agent.SetIdMask(0XFFFFFFFF);
        return true;
    }

    public void Uninit()
    {
        Workspace.Instance.Cleanup();
    }
}
