/// <summary>How a story amount changes: add is a flat amount; any other value is ten-thousandths of the current amount.</summary>
public enum EStoryChangeType
{
    add = 0,
}
