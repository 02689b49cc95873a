using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using GD.ResouceSystem;
using UnityEngine;

/// <summary>
/// The tutorial XML (xml/guide.xml): guides made of sections made of steps, played by GuideMgr.
/// Used as Singleton&lt;GuideXmlClass&gt;.instance.
/// </summary>
[XmlRoot("guides")]
public class GuideXmlClass
{
    /// <summary>The file, relative to the resource folders.</summary>
    public const string FileName = "xml/guide.xml";

    /// <summary>A guide on one window.</summary>
    public class GuideData
    {
        [XmlAttribute]
        public int id;
        /// <summary>The guided window, spelt as an EWindowType member.</summary>
        [XmlAttribute]
        public string windowID;
        /// <summary>Children of the window hidden while a step shows, and hidden on its first guide only.</summary>
        [XmlElement]
        public List<string> hiddenChild = new List<string>();
        [XmlElement]
        public List<string> onceHiddenChild = new List<string>();
        /// <summary>The file's sections, keyed into sectionDataDict by Load.</summary>
        [XmlElement("section")]
        public List<SectionData> sectionList = new List<SectionData>();
        [XmlIgnore]
        public Dictionary<int, SectionData> sectionDataDict = new Dictionary<int, SectionData>();
    }

    /// <summary>A run of steps, played one per StartGuide call.</summary>
    public class SectionData
    {
        [XmlAttribute]
        public int id;
        [XmlElement("step")]
        public List<StepData> stepDataList = new List<StepData>();
    }

    /// <summary>
    /// One step: type 1 highlights childName under the mask, any other type is a dialogue id.
    /// </summary>
    public class StepData
    {
        [XmlAttribute]
        public uint type;
        /// <summary>Word id of the hint text.</summary>
        [XmlAttribute]
        public uint label;
        /// <summary>Whether tapping the mask goes on to the next step.</summary>
        [XmlAttribute]
        public bool endAction;
        /// <summary>Window children shown and raised above the mask.</summary>
        [XmlElement]
        public List<string> childName = new List<string>();
        /// <summary>Effects on those children (a dialogue step's run on none), "Name(args)", e.g. "ChangeAlpha(0.2, 1, 0.5, true)" or "TimeScale(0.1)".</summary>
        [XmlElement]
        public List<string> effectFunc = new List<string>();
        [XmlElement("hintChild")]
        public List<HintChild> hintChildList = new List<HintChild>();
    }

    /// <summary>
    /// A guide-window node copied onto the guided window; param is "rotation, unused, x, y[, anchor
    /// child]".
    /// </summary>
    public class HintChild
    {
        [XmlAttribute]
        public string name;
        [XmlAttribute]
        public string param;
    }

    [XmlElement("guide")]
    public List<GuideData> guideList = new List<GuideData>();

    /// <summary>Reads the file (patch folder first); false when no copy exists.</summary>
    public bool Load()
    {
        string path = ResourceCenter.GetFilePath(FileName);
        if (path == null)
        {
            Debug.LogError("Guide not found: " + FileName);
            return false;
        }
        using (FileStream stream = File.OpenRead(path))
        {
            guideList = ((GuideXmlClass)new XmlSerializer(typeof(GuideXmlClass)).Deserialize(stream)).guideList;
        }
        foreach (GuideData guide in guideList)
        {
            foreach (SectionData section in guide.sectionList)
            {
                guide.sectionDataDict[section.id] = section;
            }
        }
        return true;
    }

    /// <summary>The guide with that id, or null.</summary>
    public GuideData GetGuideData(int id)
    {
        return guideList.Find(guide => guide.id == id);
    }
}
