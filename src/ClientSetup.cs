/// <summary>
/// Client start-up settings, loaded by the start-up driver before the "main" scene.
/// </summary>
public static class ClientSetup
{
    /// <summary>The build target chosen in the start-up scene's inspector.</summary>
    public static CustomTarget editorPlatform;

    /// <summary>Loads the client-setup XML into ClientSetupXmlClass.instance and returns it.</summary>
    public static ClientSetupXmlClass Get()
    {
        ClientSetupXmlClass.instance.Load();
        return ClientSetupXmlClass.instance;
    }
}
