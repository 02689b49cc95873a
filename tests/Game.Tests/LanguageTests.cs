/*
 * Picks the first option in the start screen's language panel and checks the relabelled start
 * screen. A second run in the same data folder checks that the choice was kept.
 */
using Xunit;

namespace Game.Tests
{
    /// <summary>The language panel of the start screen: the choice changes the labels and is kept.</summary>
    public class LanguageTests
    {
        private const string Panel = "UI Root/GameStartWindow/LanguagePanel/";

        [Fact]
        public void ChosenLanguageRelabelsTheStartScreenAndSurvivesARestart()
        {
            using (HostProcess host = new HostProcess())
            {
                string output = host.Run("wait 5", "click UI Root/GameStartWindow/StartParent/language",
                    "click " + Panel + "muban1", "click " + Panel + "btn_sure", "show UI Root/GameStartWindow/StartParent");
                Assert.Contains("\"开始游戏\"", output);

                // This run makes no choice, so the labels can only come from what the first run
                // saved in the data folder.
                output = host.Run("wait 5", "show UI Root/GameStartWindow");
                Assert.Contains("\"开始游戏\"", output);
                Assert.Contains("\"抵制不良游戏，拒绝盗版游戏。\"", output);
            }
        }
    }
}
