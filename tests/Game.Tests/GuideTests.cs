/*
 * Drives the first-launch tutorial in the host through typed lines and checks the printed output.
 * Then puts the shared route to the guide battle's first dialogue step in front of each test's own
 * taps, waits and shows. The assertions search the output text for stage entries, dialogue lines
 * and hint texts, often in a required order.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>The opening tutorial: guide stage, the guide battle's steps (guide.xml), replay from the menu.</summary>
    public class GuideTests
    {
        private const string Dialogue = "UI Root/dialogue_window(Clone)";
        /// <summary>
        /// Each step after the dialogue goes on through this click on the filter window's mask
        /// button.
        /// </summary>
        private const string Mask = "click UI Root/filter_window(Clone)/btn_mask";
        /// <summary>
        /// Prints the battle window's hint text, so each step's message shows up in the output.
        /// </summary>
        private const string Hint = "show UI Root/battle_window(Clone)/text(Clone)";

        /// <summary>Start on a first launch, the start guide's tap, then the battle's first (dialogue) step.</summary>
        private static readonly string[] ToTheGuideBattle =
        {
            "wait 5", "click UI Root/GameStartWindow/StartParent/btn_start", "wait 5",
            "click UI Root/window_start(Clone)/_Collider", "wait 6", "show " + Dialogue,
        };

        /// <summary>
        /// Joins the shared route and the given lines into one array. For example, the 6 route
        /// lines plus 3 given lines give 9, with the given lines at indexes 6 to 8.
        /// </summary>
        private static string[] Then(params string[] lines)
        {
            string[] all = new string[ToTheGuideBattle.Length + lines.Length];
            ToTheGuideBattle.CopyTo(all, 0);
            lines.CopyTo(all, ToTheGuideBattle.Length);
            return all;
        }

        [Fact]
        public void TheFirstLaunchGuideBattleLeadsToTheMenuWhoseGuideButtonReplaysItFromTheStart()
        {
            using (HostProcess host = new HostProcess())
            {
                // Taps through the three dialogue lines, leaves the battle by its exit button and
                // the tips prompt's OK, then presses the menu's guide button and taps the start
                // window again.
                string output = host.Run(Then("click " + Dialogue + "/texture", "wait 1", "click " + Dialogue + "/texture", "wait 1",
                    "click " + Dialogue + "/texture", "wait 1", Hint,
                    "click UI Root/battle_window(Clone)/exit/button/1", "wait 1", "click UI Root/tips_window(Clone)/btn_ok", "wait 6",
                    "click UI Root/challenge_mode_select_window(Clone)/btn_guide", "wait 5",
                    "click UI Root/window_start(Clone)/_Collider", "wait 6", "show " + Dialogue));
                // The stages must appear in this order. Each search starts where the previous
                // match was found, so guide_stage and battle_stage must each occur a second time
                // after the menu stage.
                string[] stages = { "guide_stage", "battle_stage", "challenge_select_stage", "guide_stage", "battle_stage" };
                int at = 0;
                foreach (string stage in stages)
                {
                    // IndexOf gives -1 when the stage is not found at or after the last position,
                    // and that fails the next assertion.
                    at = output.IndexOf("enter stage : " + stage, at);
                    Assert.True(at >= 0, stage + " missing in order:\n" + output);
                }
                Assert.Contains("\"Tap Attack to strike.\"", output);
                // Substring(at) keeps only the output from the second battle_stage entry on, so
                // the first dialogue line must show again after the replay began.
                Assert.Contains("text  \"Who goes there? Name yourself!\"", output.Substring(at));
            }
        }

        [Fact]
        public void TheGuideStepsGoFromTheDialogueThroughTheMaskedButtonsAndStayOnTheLast()
        {
            using (HostProcess host = new HostProcess())
            {
                // The first tap comes 0.2 s into the opening line, so it lands while the text is
                // still typing.
                string output = host.Run(Then("click " + Dialogue + "/texture", "wait 0.2", "show " + Dialogue + "/text",
                    "click " + Dialogue + "/texture", "show " + Dialogue + "/text", "click " + Dialogue + "/texture", "wait 1",
                    Hint, Mask, "wait 1", Hint, Mask, "wait 1", Hint, Mask, "wait 1", Hint, "show " + Dialogue));
                Assert.Contains("name_left  \"Swordsman\"", output);
                Assert.Contains("text  \"Who goes there? Name yourself!\"", output);
                // A tap while the line types only finishes it; the next line is the enemy's.
                Assert.Matches("text  \"E[^!\"]*\"\ntext  \"Enough talk\\. Have at you!\"", output);
                // The three hints must come in this order, with the Skill hint twice, because the
                // fourth Hint is shown after the third Mask. Each [^!]* gap allows other output
                // between them as long as it holds no exclamation mark.
                Assert.Matches("\"Tap Attack to strike.\"[^!]*\"The enemy attacks: tap Dodge to evade.\"[^!]*" +
                    "\"Tap Skill for a morale strike until the bandit falls!\"[^!]*\"Tap Skill for a morale strike until the bandit falls!\"", output);
                // The last step's mask does not go on: no start over at the dialogue.
                Assert.Contains("no object at " + Dialogue, output.Substring(output.LastIndexOf("falls!")));
            }
        }

        [Fact]
        public void ReadAtAPlayersPaceTheGuideHoldsTheFightUntilTheSkillStepThatWinsIt()
        {
            using (HostProcess host = new HostProcess())
            {
                // Shows the fighter's HP bar, whose HP_m and HP_c values the patterns below
                // compare.
                string hp = "show UI Root/battle_window(Clone)/State/Panel/self_state/Hp_self/back_ground";
                // One Skill tap followed by a 0.9 s wait; it is repeated 12 times in the sequence
                // below.
                string[] skill = { "click UI Root/battle_window(Clone)/Button_Skill", "wait 0.9" };
                // Two dialogue taps four seconds apart, then two masked steps that each wait 30 s
                // and show the hint and the HP bar, then twelve Skill taps, and finally the
                // settlement window.
                string output = host.Run(Then(new[] { "wait 4", "click " + Dialogue + "/texture", "wait 4", "click " + Dialogue + "/texture",
                    "wait 30", Hint, hp, Mask, "wait 30", Hint, hp, Mask }.Concat(Enumerable.Repeat(skill, 12).SelectMany(l => l))
                    .Concat(new[] { "wait 3", "show UI Root/battle_settlement(Clone)" }).ToArray()));
                // Four seconds a line, half a minute a masked step: at the Attack and the Dodge hint the fighter is untouched.
                Assert.Matches("\"Tap Attack to strike.\"\nback_ground\n  HP_m  \"(\\d+)\"\n  HP_c  \"\\1\"\n", output);
                // The \1 back-reference makes HP_c repeat the captured HP_m, so "500" and "500"
                // match while "500" and "420" do not.
                Assert.Matches("evade.\"\nback_ground\n  HP_m  \"(\\d+)\"\n  HP_c  \"\\1\"\n", output);
                // spr_win in the settlement window means the Skill taps won the fight.
                Assert.Contains("\n  spr_win\n", output);
            }
        }
    }
}
