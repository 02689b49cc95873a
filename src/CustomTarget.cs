/// <summary>The build target the start-up driver runs as.</summary>
public enum CustomTarget
{
    Release,
}
