// Stand-in for UnityEngine.SystemLanguage: the system languages the code tests for (Unity's numbers).
namespace UnityEngine
{
    /// <summary>Language of the operating system.</summary>
    public enum SystemLanguage
    {
        Chinese = 6,
        Danish = 8,
        English = 10,
        Indonesian = 20,
        Japanese = 22,
        Russian = 30,
        Thai = 36,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Unknown = 42
    }
}
