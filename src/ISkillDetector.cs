/// <summary>
/// Skill queries that action interrupts check.
/// </summary>
public interface ISkillDetector
{
    /// <summary>Id of the skill being cast.</summary>
    int ActiveSkillId { get; }

    /// <summary>True when the unit owns the skill.</summary>
    bool HasSkill(int skId);

    /// <summary>True when the input for the skill was given.</summary>
    bool HasSkillInput(int skillId);
}
