/*
 * Plays challenge runs in host processes and checks the printed board, the tips and the saved
 * profile. Profile seeds a host's folder in this process with soul stones and an optional
 * interrupted run built by Run, saves it, and resets the engine before the host starts; Saved
 * reloads the folder afterwards to read what the host wrote. Enter starts a fresh run and Resume
 * accepts the offer to continue a saved one. Fight appends a scripted battle, and Join chains
 * these pieces into one script. The last cases call ChallengeDataManage directly on granted
 * profiles.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The challenge run (menu challenge_btn: the card board), played through the host.
    /// Card ids (data_challenge): streak 0 deals fights 1, 2, 5, 6; later streaks fights 7 (price 50), 8 (80) and
    /// chests 3 (50), 4 (100).
    /// </summary>
    public class ChallengeTests
    {
        private const string Menu = "UI Root/challenge_mode_select_window(Clone)/";
        private const string Tips = "UI Root/tips_window(Clone)/";
        private const string Board = "UI Root/challenge_mode_window(Clone)/";
        private const string Revive = "UI Root/revive_window(Clone)/";

        /// <summary>The menu's challenge button, confirmed: the board with a fresh deal.</summary>
        private static readonly string[] Enter = { "click " + Menu + "challenge_btn", "wait 1", "click " + Tips + "btn_ok", "wait 6" };

        /// <summary>The menu's offer to resume an interrupted run, accepted.</summary>
        private static readonly string[] Resume = { "click " + Tips + "btn_ok", "wait 6" };

        /// <summary>The lines, then a battle fought out with the skill and attack buttons and its result screen left.</summary>
        private static string[] Fight(params string[] before)
        {
            List<string> lines = new List<string>(before);
            // Eight seconds for the battle to load before the first tap.
            lines.Add("wait 8");
            // Sixteen rounds of skill, attack and a 0.5 s pause, about eight seconds of pressing;
            // the settlement's restart and a wait for the board follow.
            for (int i = 0; i < 16; i++)
            {
                lines.AddRange(new[] { "click UI Root/battle_window(Clone)/Button_Skill", "click UI Root/battle_window(Clone)/Button_Attack", "wait 0.5" });
            }
            lines.AddRange(new[] { "wait 5", "click UI Root/battle_settlement(Clone)/btn_Restart", "wait 8" });
            return lines.ToArray();
        }

        private static string[] Join(params string[][] parts)
        {
            List<string> lines = new List<string>();
            foreach (string[] part in parts)
            {
                lines.AddRange(part);
            }
            return lines.ToArray();
        }

        /// <summary>An interrupted run as the quit snapshot saves it: streak, run gold, the hand and its pick (0: none).</summary>
        private static ChallengeData Run(int streak, int gold, uint pick, params uint[] hand)
        {
            // IsException marks the saved run as interrupted, and settling must clear it; health
            // 500 of 1000, hero 1 and empty saved gear complete the snapshot.
            ChallengeData run = new ChallengeData { IsException = true, IsFightOver = true, IsWinExit = true, SelectPlayerId = 1, WinTimes = streak,
                Gold = gold, LessHp = 500, MaxHp = 1000, CurSelectCardId = pick, PreEquipDatas = new ChallengeEquipData() };
            // The cases pass the hand 7, 8, 3, 4, which mixes fight cards and chest cards.
            run.GetCardIds.AddRange(hand);
            return run;
        }

        /// <summary>Gives the profile of the host's data folder stones and a saved run, in this process.</summary>
        private static void Profile(HostProcess host, int stones, ChallengeData run = null)
        {
            // The folder is loaded and saved in this process, so the stones of item 10001 and the
            // run are in user_data before the host reads it.
            InProcess.LoadClientFiles(host.DataDir);
            Singleton<MainPackage>.instance.AddItem(10001, stones);
            // A null run leaves the profile with no saved run.
            Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData = run;
            Singleton<UserMgr>.instance.SaveUserData();
            EngineLoop.Reset();
        }

        /// <summary>The profile the host saved.</summary>
        internal static User Saved(HostProcess host)
        {
            // Reloads the folder after the host run, so CurrentUser holds what the host saved.
            InProcess.LoadClientFiles(host.DataDir);
            EngineLoop.Reset();
            return Singleton<UserMgr>.instance.CurrentUser;
        }

        [Fact]
        public void TheBoardDealsFourFightsShowsTheTappedOneAndRedealsOnDiscard()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Shows the closed panel, taps the first dealt card, shows its fight panel, gives
                // it up and shows the redealt board.
                string output = host.RunFromMenu(Join(Enter, new[] { "show " + Board + "Panel_close", "click template_btn_0", "wait 3",
                    "show " + Board + "Panel_fight", "click " + Board + "btn_giveup", "wait 5", "show " + Board }));
                // Each of the four positions holds one template button numbered 0 to 3.
                for (int i = 0; i < 4; i++)
                {
                    Assert.Matches("pos_" + i + "\n      template_btn_[0-3]\n", output);
                }
                Assert.Matches("Panel_fight\n  Panel_lab\n    stunt\n      lab_stunt_name  \"\\w[^\"]+\"", output);
                Assert.Contains("lab_award  \"X 100\"", output);
                // The search starts after the last board dump, so the fight panel must be hidden
                // after the give-up.
                Assert.Contains("Panel_fight (inactive)", output.Substring(output.LastIndexOf("challenge_mode_window(Clone)")));
            }
        }

        [Fact]
        public void ButtonsAnswerWhereTheirPanelsShowThem()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Taps on the bare names reach no copy at the window root.
                string output = host.RunFromMenu(Join(new[] { "click " + Menu + "btn_kt" }, Enter, new[] { "click " + Board + "btn_advert", "wait 1",
                    "click template_btn_0", "wait 3", "click " + Board + "Panel_fight/btn_bribe", "wait 1", "show " + Tips + "lab_content" }));
                Assert.DoesNotContain("send Show KT play msg", output);
                Assert.DoesNotContain("Exception", output);
                Assert.Contains("lab_content  \"Not enough gold.\"", output);
            }
        }

        [Fact]
        public void AWonFightShowsItsGoldRaisesTheStreakAndTheBestThenRedeals()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Enter, pick card 0 and fight it through Fight, then show and close the award tip
                // and show the board.
                string output = host.RunFromMenu(Join(Fight(Join(Enter, new[] { "click template_btn_0", "wait 3", "click " + Board + "btn_fight" })),
                    new[] { "show " + Tips + "Panel_award", "click " + Tips + "btn_ok", "wait 5", "show " + Board }));
                // After the first win: 100 run gold, streak and best both 1, and MaxWinTimes 1
                // saved.
                Assert.Contains("lab_count  \"× 100\"\n      lab_name  \"Gold\"", output);
                Assert.Contains("lab_1  \"1\"", output);
                Assert.Contains("lab_best  \"1\"", output);
                Assert.Contains("lab_short_time_gold  \"X 100\"", output);
                Assert.Equal(1, Saved(host).MaxWinTimes);
            }
        }

        [Fact]
        public void ABribePaysThePriceFromTheRunGoldAndCountsAsAWin()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Resumed at streak 1 with 200 run gold and card 7 picked.
                Profile(host, 0, Run(1, 200, 7, 7, 8, 3, 4));
                string output = host.RunFromMenu(Join(Resume, new[] { "click " + Board + "Panel_fight/btn_bribe", "wait 1", "show " + Tips + "lab_content",
                    "click " + Tips + "btn_ok", "wait 6", "show " + Board }));
                // Card 7 costs 50: the streak rises from 1 to 2 and run gold falls from 200 to
                // 150.
                Assert.Contains("Spend 50 gold to bribe this opponent?", output);
                Assert.Contains("lab_1  \"2\"", output);
                Assert.Contains("lab_short_time_gold  \"X 150\"", output);
            }
        }

        [Fact]
        public void AChestOpenedWithGoldGivesItsAwardAndRedeals()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Card 4 is picked, with a saved award group 4 holding one 20101 for the chest to
                // give.
                ChallengeData run = Run(1, 200, 4, 7, 8, 3, 4);
                run.AwardList.Add(new Awards { groupId = 4, awardItems = { new AwardItems { ItemId = 20101, Count = 1 } } });
                Profile(host, 0, run);
                string output = host.RunFromMenu(Join(Resume, new[] { "show " + Board + "Panel_box/box_show", "click " + Board + "Panel_box/btn_open", "wait 1",
                    "click " + Tips + "btn_ok", "wait 4", "show " + Tips + "Panel_award", "click " + Tips + "btn_ok", "wait 6", "show " + Board }));
                Assert.Contains("lab_tips  \"Equipment Chest\"", output);
                Assert.Contains("lab_name  \"Swordsman's Sword\"", output);
                // Opening the chest costs 100, so run gold falls from 200 to 100 and the chest
                // panel hides.
                Assert.Contains("lab_short_time_gold  \"X 100\"", output);
                Assert.Contains("Panel_box (inactive)", output);
            }
        }

        [Fact]
        public void SettlingTurnsTheRunGoldIntoStonesInTheProfile()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // 300 run gold and no card picked; btn_close opens the count panel for settling.
                Profile(host, 0, Run(1, 300, 0, 7, 8, 3, 4));
                string output = host.RunFromMenu(Join(Resume, new[] { "click " + Board + "btn_close", "wait 1", "show " + Board + "Panel_count",
                    "click " + Board + "Panel_count/btn_sure", "wait 6" }));
                // 300 run gold settles to 3 soul stones, which is saved as Currency 3, and the run
                // is no longer marked interrupted.
                Assert.Contains("You earned 300 gold. Settling converts it into 3 soul stones.", output);
                Assert.Contains("enter stage : challenge_select_stage", output.Substring(output.IndexOf("Panel_count")));
                User user = Saved(host);
                Assert.Equal(3u, user.Currency);
                Assert.False(user.UserData.ChallengeModeleData.IsException);
            }
        }

        [Fact]
        public void ALostFightOffersARevivePaidInStonesThatKeepsTheHand()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                Profile(host, 20);
                // With 20 stones, card 0 is fought with no input for 40 s and lost; reviving costs
                // 10 and returns to the same fight card.
                string output = host.RunFromMenu(Join(Enter, new[] { "click template_btn_0", "wait 3", "click " + Board + "btn_fight", "wait 40",
                    "click UI Root/battle_settlement(Clone)/btn_Restart", "wait 8", "show " + Revive, "click " + Revive + "btn_fuhuo", "wait 8", "show " + Board }));
                Assert.Contains("lab_store_tips  \"Revive for 10 soul stones\"", output);
                Assert.Matches("Panel_fight\n    Panel_lab\n      stunt\n        lab_stunt_name  \"\\w[^\"]+\"", output);
                Assert.Equal(10u, Saved(host).Currency);
            }
        }

        [Fact]
        public void AnInterruptedRunCanBeCashedOutFromTheMenu()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                Profile(host, 0, Run(1, 200, 0, 7, 8, 3, 4));
                // With no Resume, the resume offer is shown and cancelled, which opens the count
                // panel; 200 run gold settles to 2 stones.
                string output = host.RunFromMenu("show " + Tips + "lab_content", "click " + Tips + "btn_cancel", "wait 6", "show " + Board + "Panel_count",
                    "click " + Board + "Panel_count/btn_sure", "wait 6");
                Assert.Contains("Your last challenge was interrupted. Continue it?", output);
                Assert.Contains("lab_num3  \"2\"", output);
                User user = Saved(host);
                Assert.Equal(2u, user.Currency);
                Assert.False(user.UserData.ChallengeModeleData.IsException);
            }
        }

        [Fact]
        public void TooLittleGoldOrTooFewStonesBuyNothing()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Card 8 costs 80 and the run holds 50, so the bribe is refused and the streak
                // stays 1.
                Profile(host, 0, Run(1, 50, 8, 7, 8, 3, 4));
                string output = host.RunFromMenu(Join(Resume, new[] { "click " + Board + "Panel_fight/btn_bribe", "wait 1", "show " + Tips + "lab_content",
                    "click " + Tips + "btn_ok", "wait 1", "show " + Board + "Panel_now" }));
                Assert.Contains("Not enough gold.", output);
                Assert.Contains("lab_1  \"1\"", output);

                // A run saved at the revive prompt, with 5 stones, fewer than the 10 a revive
                // costs; it is refused, the revive window stays, and 5 stones remain saved.
                ChallengeData dead = Run(1, 50, 8, 7, 8, 3, 4);
                dead.IsShowRevive = true;
                Profile(host, 5, dead);
                output = host.RunFromMenu(Join(Resume, new[] { "click " + Revive + "btn_fuhuo", "wait 1", "show " + Tips + "lab_content",
                    "click " + Tips + "btn_ok", "wait 3", "show " + Revive }));
                Assert.Contains("Not enough soul stones.", output);
                Assert.Contains("revive_window(Clone)\n  btn_giveup", output);
                Assert.Equal(5u, Saved(host).Currency);
            }
        }

        [Fact]
        public void ReachingTheTopStreakForcesALossSettlement()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // At streak 3 the run goes straight to the count panel with its close button
                // hidden, and 300 run gold settles to 1 stone instead of the 3 of a normal
                // settlement.
                Profile(host, 0, Run(3, 300, 0, 7, 8, 3, 4));
                string output = host.RunFromMenu(Join(Resume, new[] { "show " + Board + "Panel_count" }));
                Assert.Contains("lab_num3  \"1\"", output);
                Assert.Contains("btn_close (inactive)", output);
            }
        }

        [Fact]
        public void StonesAreTheRunGoldOverTheRateWithTheLossShareOnALoss()
        {
            InProcess.LoadClientFiles(System.IO.Directory.CreateTempSubdirectory().FullName);
            ChallengeDataManage run = Singleton<ChallengeDataManage>.instance;
            // 850 run gold gives 8 stones with true and 4 with false; the manager is a shared
            // singleton, so the gold is set back to 0 afterwards.
            run.SingleCumulativeGold = 850;
            Assert.Equal(8, run.GetAddStone(true));
            Assert.Equal(4, run.GetAddStone(false));
            run.SingleCumulativeGold = 0;
            EngineLoop.Reset();
        }

        [Fact]
        public void ClearingTheRunsWinningsDropsEveryPlainPieceAndKeepsTheAwakenedOne()
        {
            // Two plain swords and an awakened 20102 are granted; after ClearAwardItems one entry
            // remains, and its Flg is set.
            MainPackage bag = BagTests.Grant(System.IO.Directory.CreateTempSubdirectory().FullName, "20101:1", "20101:1", "20102:1:a");
            Singleton<ChallengeDataManage>.instance.ClearAwardItems();
            Assert.True(bag.allItems.Single().Flg);
            EngineLoop.Reset();
        }

        [Fact]
        public void EndingARunKeepsTheWornAwakenedCloakInTheCloakSlot()
        {
            MainPackage bag = BagTests.Grant(System.IO.Directory.CreateTempSubdirectory().FullName, "20102:1:a");
            // The awakened 20102 is worn as the cloak and a saved run with an empty hand is in
            // place before ResetData; afterwards slot 2 of the current role must still hold an
            // awakened piece.
            Singleton<EquipPackage>.instance.CurCloakEquip = (Equipment)bag.allItems.Single();
            Singleton<UserMgr>.instance.CurrentUser.UserData.ChallengeModeleData = Run(1, 0, 0);
            Singleton<ChallengeDataManage>.instance.ResetData();
            Assert.True(Singleton<UserMgr>.instance.CurRole.CurEquipList.Find(c => c.equipType == 2).equip.IsWake);
            // The game mode is set back to None, so later cases start outside any mode.
            Global.GameMode = EGameMode.None;
            EngineLoop.Reset();
        }
    }
}
