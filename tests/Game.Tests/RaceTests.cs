/*
 * Drives the race tournament in two ways and checks both the printed output and the saved profile.
 * HostProcess runs the real host with typed click, wait and show lines, and the test searches the
 * printed hierarchy and messages. InProcess loads the game's files in this process to read or
 * rewrite the race data the host saved, or to drive RaceManager and ActivityManager directly.
 * Schedule patches the schedule table into the data folder before a run, and Drawn seeds a
 * bracket. The helpers reset the engine after use because the managers are shared singletons.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ProtoBuf;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The race tournament: schedule, main window, 16-slot bracket, fights, prize, leaving.</summary>
    public class RaceTests
    {
        private const string Menu = "UI Root/challenge_mode_select_window(Clone)/";
        private const string Race = "UI Root/competition_window(Clone)/";
        private const string Battle = "UI Root/battle_window(Clone)/";
        /// <summary>
        /// A show line for the bubble window, whose printout the tests search for message text.
        /// </summary>
        private const string Bubbles = "show UI Root/bubble_window(Clone)";

        /// <summary>
        /// Opens the race from the challenge menu, confirms the tips window, then waits 5 for the
        /// race stage.
        /// </summary>
        private static readonly string[] Enter = { "click " + Menu + "Panel1/race_btn", "wait 1", "click UI Root/tips_window(Clone)/btn_ok", "wait 5" };

        /// <summary>Starts the next round, presses skill and attack until the enemy falls (or stands idle and falls),
        /// then leaves the settlement.</summary>
        private static IEnumerable<string> Fight(bool press = true)
        {
            yield return "click " + Race + "btn_start";
            yield return "wait 7";
            // 100 passes give 200 lines. With press false these are 200 one-unit waits, which is
            // enough time for the idle fighter to fall.
            for (int i = 0; i < 100; i++)
            {
                yield return press ? "click " + Battle + "Button_Skill" : "wait 1";
                yield return press ? "click " + Battle + "Button_Attack" : "wait 1";
            }
            yield return "wait 10";
            yield return "click UI Root/battle_settlement(Clone)/btn_Restart";
            yield return "wait 6";
        }

        private static string[] Lines(params IEnumerable<string>[] parts)
        {
            // Concatenates the scripts in argument order. For example, Lines(Enter, Fight()) gives
            // Enter's 4 lines followed by Fight's 205.
            return parts.SelectMany(p => p).ToArray();
        }

        /// <summary>The race data of the host's saved profile, changed and saved again when change is given.</summary>
        private static RaceProto Saved(HostProcess host, Action<RaceManager> change = null)
        {
            // The profile is read from the host's data folder, so the race data is what the last
            // host run saved.
            InProcess.LoadClientFiles(host.DataDir);
            // Taken before change runs. Callers that pass change use only the side effect.
            RaceProto data = Singleton<RaceManager>.instance.RaceData;
            if (change != null)
            {
                change(Singleton<RaceManager>.instance);
                // Saves the whole user profile so the next host run loads the changed race data.
                Singleton<UserMgr>.instance.SaveUserData();
            }
            EngineLoop.Reset();
            return data;
        }

        /// <summary>A bracket for fighter roleId drawn in the profile, then changed.</summary>
        private static void Drawn(HostProcess host, uint roleId, Action<RaceManager> change)
        {
            Saved(host, race =>
            {
                // Gives the profile the fighter before the draw uses it as FightRoleId.
                Singleton<UserMgr>.instance.AddRole(roleId);
                race.Initialize();
                race.FightRoleId = roleId;
                // Calling SaveDate after FightRoleId is set fills FightInfo with the bracket, as
                // the test at 276 also shows.
                race.SaveDate();
                // Runs after the draw so it can overwrite draw fields such as RaceJoinTime.
                change(race);
            });
        }

        /// <summary>The race schedule (all day, every day) patched in dataDir: its text "from" becomes "to", of the same length.</summary>
        private static void Schedule(string dataDir, string from, string to)
        {
            // Always starts from the repository's table, not an earlier patch. A second call
            // therefore replaces the first patch rather than adding to it.
            byte[] table = File.ReadAllBytes(Path.Combine(Repo.Tables, "data_globalsetup.tbl"));
            byte[] open = Encoding.ASCII.GetBytes(from);
            // Finds the first offset where the text occurs. First throws if the text is absent,
            // which fails the test.
            int at = Enumerable.Range(0, table.Length - open.Length).First(i => table.AsSpan(i, open.Length).SequenceEqual(open));
            // The lengths must match so nothing after the text moves. For example, "23:59[*]" and
            // "23:59[4]" are both 8 bytes.
            Encoding.ASCII.GetBytes(to).CopyTo(table, at);
            // CreateDirectory also returns an existing folder. The tests rely on the game loading
            // this copy instead of the repository's.
            string patch = Directory.CreateDirectory(Path.Combine(dataDir, "patchable_resources_0", "table")).FullName;
            File.WriteAllBytes(Path.Combine(patch, "data_globalsetup.tbl"), table);
        }

        /// <summary>Tomorrow's weekday as the schedule writes it.</summary>
        private static readonly string Tomorrow = (((int)DateTime.Now.DayOfWeek + 1) % 7).ToString();

        [Fact]
        public void OnADayOffTheScheduleTheRaceStaysShut()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Restricts the schedule to tomorrow's weekday, so today is a day off.
                Schedule(host.DataDir, "23:59[*]", "23:59[" + Tomorrow + "]");

                // Bubbles comes before the OK click so the closed-race message is printed while it
                // is still showing.
                string output = host.RunFromMenu("click " + Menu + "Panel1/race_btn", "wait 1", Bubbles, "click UI Root/tips_window(Clone)/btn_ok", "wait 5");
                Assert.Contains("The tournament hasn't started yet.", output);
                Assert.DoesNotContain("enter stage : race_stage", output);
            }
        }

        [Fact]
        public void TheRaceOpensAndClosesByItsScheduleAsItsCountdownsRunOut()
        {
            // A daily window across midnight is open before and after midnight, and shut at noon.
            ActivityTime night = new ActivityTime("*.*.*/22:0^*.*.*/2:0[*]");
            // The window runs from 22:00 to 2:00, so 23:00 and 1:00 fall inside it and noon does
            // not.
            Assert.True(night.CheckContainTime(DateTime.Today.AddHours(23)));
            Assert.True(night.CheckContainTime(DateTime.Today.AddHours(1)));
            Assert.False(night.CheckContainTime(DateTime.Today.AddHours(12)));

            ActivityManager activity = Singleton<ActivityManager>.instance;
            // Two days in seconds. A single Update of this size outruns any countdown the schedule
            // sets.
            float twoDays = 2 * 24 * 60 * 60;
            // A fresh folder with no patch, so the repository schedule applies.
            string dir = Directory.CreateTempSubdirectory().FullName;
            // Open all day: the end countdown running out while the window is still open keeps it open.
            InProcess.LoadClientFiles(dir);
            activity.Initialize();
            // Runs out the countdown that ends the open window. The stage must stay Handing
            // because the schedule still holds.
            activity.Update(twoDays);
            Assert.Equal(GameDef.EActivityStage.Handing, Global.RaceActivityStage);
            // On a day off: the start countdown running out keeps it shut.
            Schedule(dir, "23:59[*]", "23:59[" + Tomorrow + "]");
            // Reloads so the patched table is read before Initialize.
            InProcess.LoadClientFiles(dir);
            activity.Initialize();
            activity.Update(twoDays);
            Assert.Equal(GameDef.EActivityStage.UnOpen, Global.RaceActivityStage);
            // A continuous span that holds now opens it.
            Schedule(dir, "0:0^", "0:0~");
            InProcess.LoadClientFiles(dir);
            activity.Initialize();
            // No Update is needed here, because Initialize alone sets the stage from the schedule.
            Assert.Equal(GameDef.EActivityStage.Handing, Global.RaceActivityStage);

            // Stops the activity before the engine is reset and the folder is deleted.
            activity.Destory();
            EngineLoop.Reset();
            Directory.Delete(dir, true);
        }

        [Fact]
        public void ABracketDrawnOnAnotherDayIsWipedWhenTheRaceOpens()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Makes the saved bracket appear to have been joined one day ago.
                Drawn(host, 1, race => race.RaceJoinTime = Utility.ConvertDateTimeInt(DateTime.Now.AddDays(-1)).ToString());
                // btn_saicheng opens the bracket schedule panel.
                string output = host.RunFromMenu(Lines(Enter, new[] { "click " + Race + "btn_saicheng", "wait 1", Bubbles }));
                Assert.Contains("The schedule isn't ready yet.", output);
                // The host run saved the wiped bracket, so FightInfo is empty.
                Assert.Empty(Saved(host).FightInfo);
            }
        }

        [Fact]
        public void EnteringShowsTheFighterThePointsAndTheChampionPrizes()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                string output = host.RunFromMenu(Lines(Enter, new[] { "show " + Race }));
                // The expected strings copy the host's indented printout, so any change in
                // hierarchy depth breaks them.
                Assert.Contains("modelNode\n        role_1(Clone)", output);
                Assert.Contains("score\n      txt  \"0\"", output);
                // The champion prize, which the win test later claims as 50 Soul Stone currency.
                Assert.Contains("gift\n        lab_name  \"Soul Stone\"\n        Texture\n        lab_num  \"50\"", output);
                Assert.Contains("Panel_champion (inactive)", output);
            }
        }

        [Fact]
        public void StartDrawsASixteenSlotBracketAndCountsDownToTheFirstFight()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Shows the team one wait after Start, while the countdown still reads 3s. The
                // final wait lets the battle stage load.
                string output = host.RunFromMenu(Lines(Enter, new[] { "click " + Race + "btn_start", "wait 1", "show " + Race + "team", "wait 5" }));
                Assert.Contains("lab_time  \"Fight starts in 3s\"", output);
                Assert.Contains("enter stage : battle_stage", output);

                RaceProto data = Saved(host);
                // Slots are numbered 1 to 16 in order.
                Assert.Equal(Enumerable.Range(1, 16), data.FightInfo.Select(f => f.Index));
                Assert.Equal(1u, data.FightInfo.Single(f => f.IsMy).MonsterId);
                // RaceType is 1 before the first fight and 2 after one win.
                Assert.Equal(1, data.RaceType);
            }
        }

        [Fact]
        public void EachScriptedOpponentStandsWhereItMeetsThePlayerInItsRound()
        {
            InProcess.LoadClientFiles(Directory.CreateTempSubdirectory().FullName);
            RaceManager race = Singleton<RaceManager>.instance;
            race.Initialize();
            // Draws the bracket 50 times and checks every result.
            for (int draw = 0; draw < 50; draw++)
            {
                // Clears the previous draw before redrawing.
                race.Destory();
                race.FightRoleId = 1;
                race.SaveDate();
                int me = race.FightInfo.Single(f => f.IsMy).Index - 1;
                // Slots (0-based) that share a block of 2, 4, 8, 16 with the player but not a smaller one.
                for (int size = 2; size <= 16; size *= 2)
                {
                    // Example with me = 5. Size 2 leaves slot 4. Size 4 leaves slots 6 and 7. Size
                    // 8 leaves slots 0 to 3. Size 16 leaves slots 8 to 15. Each of these sets must
                    // hold exactly one scripted monster.
                    int block = me / size * size;
                    int scripted = race.FightInfo.Count(f => f.FightMonster && f.Index - 1 >= block && f.Index - 1 < block + size
                        && (f.Index - 1) / (size / 2) != me / (size / 2));
                    Assert.Equal(1, scripted);
                }
            }
            EngineLoop.Reset();
        }

        [Fact]
        public void WinningARoundPaysTheWinItemsAndMovesThePlayerOn()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                string output = host.RunFromMenu(Lines(Enter, Fight(), new[] { "show " + Race + "panel_select_scene/score" }));
                Assert.Contains("enter stage : battle_stage", output);
                // One win gives 20 points.
                Assert.Contains("score\n  txt  \"20\"", output);

                RaceProto data = Saved(host);
                Assert.Equal(2, data.RaceType);
                Assert.Equal(2, data.FightInfo.Single(f => f.IsMy).Seasons);
                // All eight first-round winners reach round 2.
                Assert.Equal(8, data.FightInfo.Count(f => f.Seasons == 2));
            }
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void LosingPlaysOutTheBracketWhileGivingUpOnlyEndsThePlayersRun(bool giveUp)
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Giving up uses the battle's exit button and confirms it. Losing uses the idle
                // Fight.
                IEnumerable<string> fight = giveUp
                    ? new[] { "click " + Race + "btn_start", "wait 7", "click " + Battle + "exit/button/1", "wait 1", "click UI Root/tips_window(Clone)/btn_ok", "wait 6" }
                    : Fight(false);
                // After the loss, Start and the prize button are both pressed, and their messages
                // are checked in the bubbles.
                string output = host.RunFromMenu(Lines(Enter, fight, new[] { "click " + Race + "btn_start", "click " + Race + "panel_select_scene/Panel/btn_get", "wait 1", Bubbles }));
                Assert.Contains("You have been eliminated.", output);
                Assert.Contains("Only the champion can claim", output);

                RaceProto data = Saved(host);
                // Giving up sets IsAutoOut, while losing in a fight sets IsOut.
                Assert.Equal(giveUp, data.IsAutoOut);
                Assert.Equal(!giveUp, data.IsOut);
                // After giving up, the bracket stays at round 1. After a loss, it is played out to
                // stage 5.
                Assert.Equal(giveUp ? 1 : 5, data.RaceType);
                // Exactly one other fighter reaches stage 5, the champion. After giving up, none
                // does.
                Assert.Equal(giveUp ? 0 : 1, data.FightInfo.Count(f => f.Seasons == 5 && !f.IsMy));
            }
        }

        [Fact]
        public void TheBracketViewAndTheVsCountdownFollowTheRounds()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                string output = host.RunFromMenu(Lines(Enter, Fight(), new[] {
                    "click " + Race + "btn_saicheng", "wait 1", "show " + Race + "Panel_schedule/twoRound",
                    "click " + Race + "Panel_schedule/btn_close", "wait 1", "click " + Race + "btn_start", "wait 1", "show " + Race + "Panel_vs", "wait 5" }));
                // Takes the text from the round-two view up to the vs panel printout.
                string rounds = output.Substring(output.IndexOf("twoRound\n"), output.IndexOf("Panel_vs\n") - output.IndexOf("twoRound\n"));
                // Round 2 holds 8 named fighters.
                Assert.Equal(8, rounds.Split("txt_name").Length - 1);
                Assert.Contains("txt_name  \"[ff0000]Swordsman[-]\"", rounds);
                // In the vs panel, slot 1 is the player, marked red.
                Assert.Contains("1\n        spr_head\n        txt_name  \"[ff0000]Swordsman[-]\"\n      2\n        spr_head\n        txt_name  \"", output);
                Assert.Contains("lab_time  \"Fight starts in 3s\"", output);
                // Battle is entered once for the first fight and once for round 2.
                Assert.Equal(2, output.Split("enter stage : battle_stage").Length - 1);
            }
        }

        [Fact]
        public void TheChampionOfFourRoundsClaimsThePrizeOnce()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Four Fight scripts are four wins, which takes the player from 16 fighters to
                // champion.
                string output = host.RunFromMenu(Lines(Enter, Fight(), Fight(), Fight(), Fight(), new[] {
                    "show " + Race + "Panel_champion", "click " + Race + "Panel_champion/btn_close", "wait 1",
                    "click " + Race + "panel_select_scene/Panel/btn_get", "wait 1", "click " + Race + "panel_select_scene/Panel/btn_get", "wait 1", Bubbles }));
                Assert.Contains("Panel_champion\n  btn_close\n  head\n    lab_name  \"Swordsman\"", output);
                Assert.Contains("Received Soul Stone ×50", output);
                // The second press of the prize button is refused.
                Assert.Contains("Reward already claimed.", output);

                InProcess.LoadClientFiles(host.DataDir);
                Assert.Equal(1u, Singleton<RaceManager>.instance.Rank);
                Assert.True(Singleton<RaceManager>.instance.CanAward);
                // The fresh profile starts at 0 currency, so exactly one prize of 50 was paid.
                Assert.Equal(50u, Singleton<UserMgr>.instance.CurrentUser.Currency);
                EngineLoop.Reset();
            }
        }

        [Fact]
        public void RulesShopAndCloseLeadBackWithTheMenuFighterRestored()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Saves a bracket drawn with fighter 2 and makes no further change.
                Drawn(host, 2, race => { });
                string output = host.RunFromMenu(Lines(Enter, new[] {
                    "show " + Race + "choose", "click " + Race + "btn_rule", "wait 1", "show " + Race + "Panel_rule",
                    "click " + Race + "Panel_rule/btn_close", "wait 1", "click " + Race + "btn_exchange", "wait 1",
                    "show UI Root/shop_window(Clone)/gold", "click UI Root/shop_window(Clone)/btn_up", "wait 1", "show " + Race + "choose",
                    "click " + Race + "btn_close", "wait 5", "show select_scene/juese" }));
                Assert.Contains("modelNode\n      role_2(Clone)", output);
                Assert.Contains("Panel_rule\n  btn_close", output);
                Assert.Contains("gold\n  txt  \"0\"", output);
                // The choose node is printed once before and once after the shop round trip.
                Assert.Equal(2, output.Split("choose\n  monsterNode").Length - 1);
                // The challenge select stage must be entered after the race stage.
                Assert.Contains("enter stage : challenge_select_stage", output.Substring(output.IndexOf("enter stage : race_stage")));
                // The menu shows role_1's display model, not the race fighter 2.
                Assert.Contains("\n  dog_01_skin (inactive)\n  role_1_show(Clone)", output);
            }
        }
    }
}
