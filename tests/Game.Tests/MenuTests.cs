/*
 * Runs the host from the start screen and checks which stage and window each menu button leads to,
 * reading the printed stage entries and the shown UI trees. Tests that use PastTheGuide reach the
 * menu on their first Start.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The start button and the main menu's mode buttons.</summary>
    public class MenuTests
    {
        private const string Menu = "UI Root/challenge_mode_select_window(Clone)/";
        private const string Tips = "UI Root/tips_window(Clone)/";

        [Fact]
        public void StartOpensTheGuideOnceThenTheMenuWithTheFighterModel()
        {
            using (HostProcess host = new HostProcess())
            {
                // A fresh data folder has not seen the guide, so the first Start enters
                // guide_stage; the second run in the same folder then reaches the menu.
                Assert.Contains("enter stage : guide_stage", host.RunFromMenu());
                string output = host.RunFromMenu("show select_scene/juese", "show " + Menu + "Panel1");
                Assert.Contains("enter stage : challenge_select_stage", output);
                Assert.Contains("role_1_show(Clone)", output);
                Assert.Contains("\"(0:00-23:59)\"", output);
            }
        }

        /// <summary>
        /// Each case gives a button under the menu, the stage it enters once the tips prompt is
        /// confirmed, and the window that must then be shown.
        /// </summary>
        [Theory]
        [InlineData("challenge_btn", "arena_stage", "challenge_mode_window(Clone)")]
        [InlineData("common_btn", "arena_stage", "duel_model_windows(Clone)")]
        [InlineData("Panel1/race_btn", "race_stage", "competition_window(Clone)")]
        public void AModeButtonAsksThenEntersItsStage(string button, string stage, string window)
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                string output = host.RunFromMenu("click " + Menu + button, "wait 1", "click " + Tips + "btn_ok", "wait 5", "show UI Root/" + window);
                Assert.Contains("enter stage : " + stage, output);
                // The window name followed directly by a newline, with no "(inactive)" mark, means
                // the window is there and active.
                Assert.Contains(window + "\n", output);
                Assert.DoesNotContain(window + " (inactive)", output);
            }
        }

        [Fact]
        public void QuittingInAChallengeRunOffersToResumeIt()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // The first run leaves the host inside a challenge run; on the next start the tips
                // prompt's OK must enter challenge_stage.
                host.RunFromMenu("click " + Menu + "challenge_btn", "wait 1", "click " + Tips + "btn_ok", "wait 5");
                string output = host.RunFromMenu("show " + Tips + "lab_content", "click " + Tips + "btn_ok", "wait 5");
                Assert.Contains("enter stage : challenge_stage", output);
            }
        }
    }
}
