/*
 * Plays duel battles in host processes and checks what their output prints: scene tree dumps,
 * stage changes, sound events and saved unlocks. Duel puts the menu steps into difficulty 0 ahead
 * of every script. Repeat builds repeated tap sequences, and Numbers pulls quoted integers from
 * labelled lines in output order, so match order follows the order of the show commands. The last
 * case runs in this process against ActionSetupController with a patched table file, then clears
 * the cache and deletes what it wrote.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// A duel battle (main menu, common_btn, a difficulty): loading, the buttons, hits and floating
    /// text, energy and the super, the bandit's own attacks, the result and leaving.
    /// </summary>
    public class BattleTests
    {
        private const string Hud = "UI Root/battle_window(Clone)/";
        /// <summary>
        /// A show of either health bar prints the HP_c and HP_m labels that Numbers reads.
        /// </summary>
        private const string EnemyHp = Hud + "State/Panel/enemy_state/HP_enemy/back_ground/";
        private const string PlayerHp = Hud + "State/Panel/self_state/Hp_self/back_ground/";
        private const string Settlement = "UI Root/battle_settlement(Clone)";
        private const string Tips = "UI Root/tips_window(Clone)/";
        private const string Rate = "UI Root/rated_window(Clone)";

        /// <summary>From the main menu into the first duel, then the lines.</summary>
        private static string Duel(HostProcess host, params string[] lines)
        {
            // Menu steps: common_btn, OK on the tip, then difficulty 0 in the duel window, each
            // followed by a wait for it to load.
            string[] start =
            {
                "click UI Root/challenge_mode_select_window(Clone)/common_btn", "wait 1", "click " + Tips + "btn_ok", "wait 5",
                "click UI Root/duel_model_windows(Clone)/Grid/btn_difficulty0", "wait 3",
            };
            // The given lines run after the start steps in a single host run.
            return host.RunFromMenu(start.Concat(lines).ToArray());
        }

        private static string[] Repeat(int times, params string[] lines)
        {
            // The whole group repeats in order: Repeat(2, a, b) gives a, b, a, b.
            return Enumerable.Repeat(lines, times).SelectMany(l => l).ToArray();
        }

        /// <summary>The numbers a label line shows, in output order ("HP_c  \"1120\"" gives 1120).</summary>
        private static List<int> Numbers(string output, string label)
        {
            // Only whole non-negative numbers inside quotes match, so a label showing "12/20" adds
            // nothing.
            return Regex.Matches(output, label + "  \"(\\d+)\"").Select(m => int.Parse(m.Groups[1].Value)).ToList();
        }

        [Fact]
        public void ADuelLoadsBothFightersWithTheirOwnStats()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // The player bar is shown before the enemy bar, so maxHp[0] is the player and
                // maxHp[1] the bandit.
                string output = Duel(host, "show " + PlayerHp, "show " + EnemyHp);
                Assert.Contains("enter stage : battle_stage", output);
                // Fighter 1: 1000 from its row plus its starting gear, counted once; the bandit's row: 1600.
                List<int> maxHp = Numbers(output, "HP_m");
                Assert.InRange(maxHp[0], 1001, 1999);
                Assert.Equal(1600, maxHp[1]);
                // The whole output must be free of exceptions and of behaviour tree load failures.
                Assert.DoesNotContain("Exception", output);
                Assert.DoesNotContain("Behavior tree data load failed", output);
            }
        }

        [Fact]
        public void TheButtonsStrikeWithFloatingDamage()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // battle_state is shown 0.3 s after the attack, while its floating number is
                // expected; two skill taps follow, and the enemy bar is shown last.
                string output = Duel(host, "click " + Hud + "Button_Attack", "wait 0.3", "show UI Root/battle_state(Clone)", "wait 0.3",
                    "click " + Hud + "Button_Skill", "wait 1", "click " + Hud + "Button_Skill", "wait 1", "show " + EnemyHp);
                // The attack takes morale (a floating number), the morale strike takes health.
                Assert.Matches("_damage\n    Label  \"\\d+\"", output);
                // The last HP_c is the bandit's current health, which must be below its 1600;
                // output is the failure message.
                Assert.True(Numbers(output, "HP_c").Last() < 1600, output);
                // The swings and the hits sound (the fighter's action data).
                Assert.Contains("sound event:/battle/swing\nsound event:/battle/hit\n", output);
                Assert.Contains("sound event:/battle/skill\nsound event:/battle/hit\n", output);
            }
        }

        [Fact]
        public void DraggingTheJoystickMovesTheFighter()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // The fighter is shown before and after a drag with the arguments -150 0 1.
                string output = Duel(host, "show Swordsman", "drag " + Hud + "JoystickBack -150 0 1", "show Swordsman");
                // The first number in each printed tuple is x, parsed with the invariant culture
                // so the dot decimal parses under any locale.
                List<float> x = Regex.Matches(output, "Swordsman  \\((-?[\\d.]+),").Select(m => float.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture)).ToList();
                // x must fall by more than 1, so the leftward drag moved the fighter left.
                Assert.True(x[1] < x[0] - 1f, output);
            }
        }

        [Fact]
        public void FullEnergyLightsTheSuperWhoseQteModeHoldsTheFoe()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Seven attacks 0.8 s apart must fill the energy before the super button is shown
                // and tapped.
                string[] lines = Repeat(7, "click " + Hud + "Button_Attack", "wait 0.8")
                    .Concat(new[] { "show " + Hud + "Button_Super", "click " + Hud + "Button_Super", "wait 0.1", "show UI Root",
                        "wait 1.5", "show UI Root/battle_qte(Clone)", "show " + EnemyHp, "show " + Settlement }).ToArray();
                string output = Duel(host, lines);
                Assert.Contains("Button_Super\n", output);
                // Main QTE mode: the QTE window opens, the battle buttons hide, the bandit is held.
                Assert.Contains("\n  battle_qte(Clone)\n", output);
                Assert.Contains("Slots (inactive)", output);
                Assert.Contains("no object at UI Root/battle_qte(Clone)", output);
                // Then the morale strike: it wounds the bandit, or wins when the morale won by now is enough.
                Assert.True(Numbers(output, "HP_c").Last() < 1600 || output.Contains("\n  spr_win\n"), output);
            }
        }

        [Fact]
        public void LeftAloneTheFighterIsBeatenByTheBandit()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Sixty seconds with no input; the settlement is shown, and its restart button
                // leads to select_scene.
                string output = Duel(host, "wait 60", "show " + Settlement, "click " + Settlement + "/btn_Restart", "wait 5");
                Assert.Contains("spr_win (inactive)", output);
                Assert.Contains("\n  spr_defeat\n", output);
                Assert.Contains("enter stage : select_scene", output);
            }
        }

        [Fact]
        public void WinningShowsTheScoreThenRestartLeadsBackToTheDuels()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Fourteen rounds of skill then attack must win the duel before the settlement is
                // shown.
                string[] lines = Repeat(14, "click " + Hud + "Button_Skill", "wait 0.9", "click " + Hud + "Button_Attack", "wait 0.6")
                    .Concat(new[] { "wait 3", "show " + Settlement, "click " + Settlement + "/btn_Restart", "wait 5",
                        "show UI Root/duel_model_windows(Clone)" }).ToArray();
                string output = Duel(host, lines);
                Assert.Contains("\n  spr_win\n", output);
                Assert.Contains("spr_defeat (inactive)", output);
                Assert.True(Numbers(output, "lab_score").Last() > 0, output);
                // Back at the duels, the win has unlocked the next difficulty.
                Assert.Contains("enter stage : select_scene", output);
                // The next difficulty's lock is inactive on screen, and the saved unlock id of the
                // first scene entry is 1.
                Assert.Contains("\"Expert\"\n      spr_lock (inactive)", output);
                Assert.Equal(1, ChallengeTests.Saved(host).UserData.sceneUnlockData.sceneInfos[0].unlockDifficulId);
            }
        }

        [Fact]
        public void TheThirdBattleEndsWithTheRatePromptWhoseRateButtonOpensThePage()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // One lost battle: sixty idle seconds, the rate window shown, restart, then a new
                // duel at difficulty 0.
                string[] lose = { "wait 60", "show " + Rate, "click " + Settlement + "/btn_Restart", "wait 5",
                    "click UI Root/duel_model_windows(Clone)/Grid/btn_difficulty0", "wait 3" };
                // Two such losses, then a third whose rate prompt is clicked and shown again; the
                // pattern needs two missing-window lines, then the window's tree, the opened page
                // and a final missing-window line, in that order.
                string output = Duel(host, Repeat(2, lose).Concat(new[] { "wait 60", "show " + Rate, "click " + Rate + "/btn_sure", "wait 1",
                    "show " + Rate }).ToArray());
                // No prompt after battles one and two; after the third the rate button opens game_setup.xml's page and closes it.
                Assert.Matches("(?s)(no object at UI Root/rated_window\\(Clone\\)\n.*){2}\nrated_window\\(Clone\\)\n  btn_close\n.*" +
                    "open url https://example.com/rate\nno object at UI Root/rated_window", output);
            }
        }

        [Fact]
        public void QuittingAsksFirstAndCancelCanBeAskedAgain()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // Exit is asked twice: cancelled the first time, with the battle buttons still
                // shown, and confirmed the second time.
                string output = Duel(host, "click " + Hud + "exit/button/1", "wait 1", "show " + Tips + "lab_content",
                    "click " + Tips + "btn_cancel", "wait 1", "show " + Hud + "Slots",
                    "click " + Hud + "exit/button/1", "wait 1", "click " + Tips + "btn_ok", "wait 5", "show UI Root");
                Assert.Contains("Leave the battle? It will count as a loss.", output);
                Assert.Contains("Slots\n", output);
                Assert.Contains("enter stage : select_scene", output);
                // A loss: the next difficulty stays locked.
                Assert.Contains("\"Expert\"\n        spr_lock\n", output);
                // Only the text after the last stage change is searched, so the battle window must
                // be gone once select_scene is entered.
                Assert.DoesNotContain("battle_window(Clone)\n", output.Substring(output.LastIndexOf("enter stage")));
            }
        }

        [Fact]
        public void AMissingActionFileGivesNoGroupAndAUnitThatSpawnsItselfIsPreloadedOnce()
        {
            // Loads the tables from a new temporary folder in this process.
            InProcess.LoadClientFiles(Directory.CreateTempSubdirectory().FullName);
            ActionSetupController actions = Singleton<ActionSetupController>.instance;
            // Id 9999 has no action file; asking twice gives null both times, so the failed lookup
            // leaves no group behind.
            Assert.Null(actions.GetGroupData(9999, 0));
            Assert.Null(actions.GetGroupData(9999, 0));

            // Fighter 1's action table, patched so that its one action spawns fighter 1.
            ProtoBuf.ActionData action = new ProtoBuf.ActionData();
            // A single action whose one event adds unit 1, so loading unit 1's actions leads back
            // to unit 1.
            action.EventList.Add(new ProtoBuf.ActionEventData { EventDetailData = new ProtoBuf.EventData { EventType = (int)ActionCommon.EEventType.AddUnit, UnitID = 1 } });
            ProtoBuf.UnitActionInfo spawner = new ProtoBuf.UnitActionInfo { ID = 1 };
            spawner.ActionGroupList.Add(new ProtoBuf.ActionGroupData());
            spawner.ActionGroupList[0].ActionDataList.Add(action);
            // The patch goes to persistentDataPath/patchable_resources_0/table/1.tbl, serialized
            // with protobuf-net.
            string patch = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "patchable_resources_0", "table")).FullName;
            using (FileStream file = File.Create(Path.Combine(patch, "1.tbl")))
            {
                ProtoBuf.Serializer.Serialize(file, spawner);
            }
            // Clear drops the cached actions, so the preload reads the patched file; one action in
            // group 0 shows the unit that spawns itself was loaded once.
            actions.Clear();
            actions.PreLoadActionFile(1, false);
            Assert.Single(actions.GetGroupData(1, 0).ActionDataList);

            // The cache and engine are cleared again, so the patched actions do not stay cached
            // for other cases, before the files are deleted.
            actions.Clear();
            EngineLoop.Reset();
            Directory.Delete(Application.persistentDataPath, true);
        }
    }
}
