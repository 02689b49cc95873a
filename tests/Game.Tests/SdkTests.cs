using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>The native SDK stand-in: rewarded ads, the recharge window and its unpaid purchases, KTplay notices.</summary>
    public class SdkTests
    {
        private const string Menu = "UI Root/challenge_mode_select_window(Clone)/";
        private const string Board = "UI Root/challenge_mode_window(Clone)/";
        private const string Store = "UI Root/recharge_window(Clone)/";

        /// <summary>From the main menu to the recharge window over the challenge board.</summary>
        private static readonly string[] ToStore =
        {
            "click " + Menu + "challenge_btn", "wait 1", "click UI Root/tips_window(Clone)/btn_ok", "wait 15",
            "click " + Board + "back/btn_recharge", "wait 1",
        };

        /// <summary>
        /// Puts ToStore in front of the given lines, so that a test's lines run once the recharge
        /// window is open.
        /// </summary>
        private static string[] Then(params string[] lines)
        {
            string[] all = new string[ToStore.Length + lines.Length];
            ToStore.CopyTo(all, 0);
            lines.CopyTo(all, ToStore.Length);
            return all;
        }

        [Fact]
        public void AnAdInTheRechargeWindowGrantsItsSlotAward()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Watching the ad must raise the gold label to 10 and show the award bubble.
                string output = host.RunFromMenu(Then("click " + Store + "btn_ad", "wait 1", "show " + Store + "back", "show UI Root/bubble_window(Clone)"));
                Assert.Contains("all_gold_lab  \"X 10\"", output);
                Assert.Contains("\"Received Soul Stone ×10\"", output);
            }
        }

        [Fact]
        public void ARechargePackIsAskedForAndStaysUnpaid()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Clicking the first pack sends a recharge request, but the gold stays at 0 and no
                // PlatformMessage appears, because nothing approves the order.
                string output = host.RunFromMenu(Then("show " + Store + "Panel1", "click " + Store + "Panel1/0", "wait 2", "show " + Store + "back"));
                Assert.Contains("lab_hunshi  \"60\"", output);
                Assert.Contains("lab_hunshi  \"300\"", output);
                // Panel1's listing must hold an entry named 1 and none named 2.
                Assert.Contains("\n  1\n", output);
                Assert.DoesNotContain("\n  2\n", output);
                Assert.Contains("send recharge msg", output);
                Assert.Contains("all_gold_lab  \"X 0\"", output);
                Assert.DoesNotContain("PlatformMessage", output);
            }
        }

        /// <summary>The host in this process, so that the test itself can approve an order as the store would.</summary>
        [Fact]
        public void AnApprovedOrderCreditsThePackOrTheValuePackAward()
        {
            string dir = StartHost();
            Run(ToStore);
            User user = Singleton<UserMgr>.instance.CurrentUser;

            Run("click " + Store + "Panel1/0", "wait 1");
            // Assert.Single returns the one pending order, and fails when there are none or
            // several.
            string order = Assert.Single(NativeSDK.Bridge.PendingOrders);
            // The order id is "1_" followed by digits, for example "1_42".
            Assert.Matches("^1_[0-9]+$", order);
            // Nothing is credited before the order is approved.
            Assert.Equal(0u, user.Currency);
            NativeSDK.Bridge.Approve(order);
            Assert.Contains("all_gold_lab  \"X 60\"", Run("wait 1", "show " + Store + "back"));

            // The gift window is opened directly through WindowManager, and its buy button then
            // makes the second pending order.
            SingletonMonoBehavior<WindowManager>.instance.Create(EWindowType.GiftWindow, () => SingletonWindow<GiftWindow>.Get().Open());
            Run("wait 1", "click UI Root/gift_window(Clone)/btn_buy", "wait 1");
            NativeSDK.Bridge.Approve(Assert.Single(NativeSDK.Bridge.PendingOrders));
            Run("wait 1");
            // At least 160 means the 60 from the first pack plus at least 100 from the gift
            // purchase.
            Assert.True(user.Currency >= 160);
            Assert.Contains(user.ItemList, item => item.ItemId == 10101);
            EndHost(dir);
        }

        [Fact]
        public void KTplayNoticesComeOnTheListedMenuVisitsUpToTheCap()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // One visit goes through the race button and the tips OK, then closes the
                // competition window back to the menu; it is repeated three times.
                string[] visit = { "click " + Menu + "Panel1/race_btn", "wait 1", "click UI Root/tips_window(Clone)/btn_ok", "wait 5",
                    "click UI Root/competition_window(Clone)/btn_close", "wait 5" };
                string[] lines = new string[visit.Length * 3];
                for (int i = 0; i < 3; i++)
                {
                    visit.CopyTo(lines, i * visit.Length);
                }
                string output = host.RunFromMenu(lines);
                // Four menu entries: one from Start, plus one after each of the three visits.
                Assert.Equal(4, Regex.Matches(output, "enter stage : challenge_select_stage").Count);
                // Only two of the four menu entries send the KTplay request, so the count stops
                // short of the visits.
                Assert.Equal(2, Regex.Matches(output, "发送ktplay请求select_type").Count);
            }
        }

        /// <summary>
        /// Runs the host in this process past the guide to the main menu, with a new data folder (returned).
        /// </summary>
        internal static string StartHost()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            // guide_index=1 makes Start lead to the main menu rather than the guide.
            File.WriteAllText(Path.Combine(dir, "PlayerPrefs.txt"), "guide_index=1\n");
            EngineLoop.Reset();
            Application.streamingAssetsPath = Path.Combine(Repo.Root, "resource");
            Application.persistentDataPath = dir;
            // The scenes are registered before "startup" is loaded; Run then waits for the start
            // screen and clicks Start.
            Host.Scenes.Register();
            SceneManager.LoadScene("startup");
            Run("wait 5", "click UI Root/GameStartWindow/StartParent/btn_start", "wait 5");
            return dir;
        }

        /// <summary>Closes the windows (their instances outlive the engine reset), resets the engine, drops the folder.</summary>
        internal static void EndHost(string dir)
        {
            SingletonMonoBehavior<WindowManager>.instance.CloseAllWindow();
            EngineLoop.Reset();
            Directory.Delete(dir, true);
        }

        internal static string Run(params string[] lines)
        {
            string output = string.Empty;
            foreach (string line in lines)
            {
                // Each line goes to Host.Shell.Run in turn and the outputs are joined in order, so
                // no lines give an empty string.
                output += Host.Shell.Run(line);
            }
            return output;
        }
    }
}
