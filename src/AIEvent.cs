/// <summary>
/// Argument of the old AI binding (GameActor.BindAIListener); it carries nothing.
/// </summary>
public class AIEvent
{
}
