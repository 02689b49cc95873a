/*
 * Checks the fighter screen end to end. The profile is first prepared in this process inside the
 * host's data folder, then the host is driven by typed lines and the menu's shown model is
 * checked.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The fighter screen (SelectRoleModelWindow): browse, unlock with gold, send into battle.</summary>
    public class FighterTests
    {
        private const string Screen = "UI Root/character_select_new(Clone)/";

        [Fact]
        public void AFighterUnlockedWithGoldBecomesTheMenuFighter()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // The item is added and saved here, with the profile in the host's data folder, so
                // the host reads it when it starts.
                InProcess.LoadClientFiles(host.DataDir);
                Singleton<MainPackage>.instance.AddItem(10000, 600);
                Singleton<UserMgr>.instance.SaveUserData();
                EngineLoop.Reset();

                string output = host.RunFromMenu("click UI Root/challenge_mode_select_window(Clone)/btn_role", "wait 1",
                    "click " + Screen + "Panel1/slot1/choose/btn_panel/character_button2", "wait 1",
                    "click " + Screen + "Panel2/Panel_select/btn_unlock", "wait 1",
                    "click " + Screen + "Panel2/btn-chuzhan", "wait 3", "show select_scene/juese");
                // Only role 2's model, and not role 1's, may stand in the menu scene after the
                // unlock and the send-off.
                Assert.Contains("role_2_show(Clone)", output);
                Assert.DoesNotContain("role_1_show(Clone)", output);

                // A second run from a fresh start still shows role 2, so the choice was saved to
                // the data folder and not only held in memory.
                Assert.Contains("role_2_show(Clone)", host.RunFromMenu("show select_scene/juese"));
            }
        }
    }
}
