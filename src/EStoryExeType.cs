/// <summary>How a story event runs.</summary>
public enum EStoryExeType
{
    Normal = 0,
}
