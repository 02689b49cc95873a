using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GD.ResouceSystem;
using UnityEngine;

/// <summary>
/// The client-setup XML (xml/client_setup.xml): whether the patch updater runs, the client
/// version and the patch server (CDN) addresses.
/// </summary>
[XmlRoot("client_setup")]
public class ClientSetupXmlClass : Singleton<ClientSetupXmlClass>
{
    /// <summary>The file, relative to the resource folders.</summary>
    public const string FileName = "xml/client_setup.xml";

    /// <summary>The client section.</summary>
    public class ClientData
    {
        /// <summary>Runs the patch updater after the logo when true.</summary>
        public bool useUpdater;

        /// <summary>The version the client ships as; a downloaded patch supersedes it.</summary>
        public string version;

        /// <summary>
        /// Patch server addresses, tried in order: http(s) URLs, file:// URLs or local folder
        /// paths (relative ones to the working directory). Each ends with "/", as file names are
        /// appended as they are.
        /// </summary>
        [XmlElement("cdnUrl")]
        public List<string> cdnUrls = new List<string>();
    }

    public ClientData client = new ClientData();

    /// <summary>Reads the file (patch folder first); false when no copy exists.</summary>
    public bool Load()
    {
        string path = ResourceCenter.GetFilePath(FileName);
        if (path == null)
        {
            Debug.LogError("Client setup not found: " + FileName);
            return false;
        }
        using (FileStream stream = File.OpenRead(path))
        {
            client = ((ClientSetupXmlClass)new XmlSerializer(typeof(ClientSetupXmlClass)).Deserialize(stream)).client;
        }
        return true;
    }
}
