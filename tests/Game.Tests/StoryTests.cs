/*
 * Covers story mode two ways: the start menu through a host process driven by UI commands, and the
 * campaign rules by calling StoryManager directly. Each in-process test runs between Begin, which
 * loads a fresh profile and story, and End, which exits the event manager and resets the engine
 * loop.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Story mode. The campaign map (scene "story_map", scenebase 101) is not written, so a host session stops once the
    /// map's city nodes are needed; the menu side runs through the host, the campaign rules in process.
    /// </summary>
    public class StoryTests
    {
        private const string Menu = "UI Root/challenge_mode_select_window(Clone)/";
        private const string Tips = "UI Root/tips_window(Clone)/";

        [Fact]
        public void AStartedStoryIsOfferedAgainAndCanBeStartedOver()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                // The first run starts a story so that the second run finds one in progress.
                string first = host.RunFromMenu("click " + Menu + "story_btn", "wait 1",
                    "click UI Root/window_story_start(Clone)/btn_start", "wait 5", "show UI Root");
                Assert.Contains("window_story_mode(Clone)", first);
                Assert.Contains("window_story_event(Clone)", first);

                // Cancelling the continue prompt leaves the tips window open and asks about
                // starting over; confirming that opens the start window again.
                string output = host.RunFromMenu("click " + Menu + "story_btn", "wait 1", "show " + Tips + "lab_content",
                    "click " + Tips + "btn_cancel", "wait 1", "show " + Tips + "lab_content",
                    "click " + Tips + "btn_ok", "wait 1", "show UI Root/window_story_start(Clone)");
                Assert.Contains("\"Continue your unfinished story?\"", output);
                Assert.Contains("\"Starting over erases your previous story progress. Continue?\"", output);
                Assert.Contains("window_story_start(Clone)\n  btn_start", output);
            }
        }

        [Fact]
        public void StoryGoldChangesByAmountOrTenThousandthsWithinZeroAndTheCap()
        {
            StoryManager story = Begin();
            ProtoBuf.UserDataProto data = Singleton<UserMgr>.instance.CurrentUser.UserData;
            // Worked trace from zero gold: adding 500 gives 500. Change type 1 with -2000 removes
            // 2000 ten-thousandths of it, which is 100, leaving 400. Then -20000 would take twice
            // the gold, so the call reports false and the gold stops at 0.
            Assert.True(story.ChangeGlobalAsset(EStoryAssetType.gold, EStoryChangeType.add, 500, null));
            Assert.True(story.ChangeGlobalAsset(EStoryAssetType.gold, (EStoryChangeType)1, -2000, null));
            Assert.Equal(400, data.StoryGold);
            Assert.False(story.ChangeGlobalAsset(EStoryAssetType.gold, (EStoryChangeType)1, -20000, null));
            Assert.Equal(0, data.StoryGold);
            // Troops are clamped at the cap: adding 200000 leaves 99999.
            story.ChangeGlobalAsset(EStoryAssetType.solider, EStoryChangeType.add, 200000, null);
            Assert.Equal(99999, data.StoryTroops);
            End();
        }

        [Fact]
        public void ALostBattleCostsTheMainPartnerAndOneBattleOfEachBuff()
        {
            StoryManager story = Begin();
            // Three partners fit and a fourth is refused; the first one added becomes the main
            // partner.
            Assert.True(story.AddPartner(200001));
            Assert.True(story.AddPartner(1));
            Assert.True(story.AddPartner(2));
            Assert.False(story.AddPartner(3));
            Assert.Equal(200001u, story.MainPartnerID);
            // The flag puts a buff in the enemy list: after the loss the self buff with one battle
            // left is gone, and the enemy buff with two keeps one.
            story.AddRoleBuff(2001, 1, false, null);
            story.AddRoleBuff(2002, 2, true, null);

            StoryEventManager.instance.ActiveEvent = story.CreateEvent(EStoryTargetType.Battle);
            // A lost battle marks the active event as settled but not successful, removes the main
            // partner from the team and makes the next one, 1, the main partner.
            story.ProcessEndBattle(false);
            Assert.True(StoryEventManager.instance.ActiveEvent.SetSuccess);
            Assert.False(StoryEventManager.instance.ActiveEvent.Success);
            Assert.Equal(new uint[] { 1, 2 }, story.StoryData.TeamData.RoleList);
            Assert.Equal(1u, story.MainPartnerID);
            Assert.Empty(story.StoryData.SelfBuffList);
            Assert.Equal(1, story.StoryData.EnemyBuffList.Single().Count);
            End();
        }

        [Fact]
        public void ATurnRunsTheMonthsAndTimedEventsAndASaveKeepsThemForTheNextEntry()
        {
            StoryManager story = Begin();
            story.AddRoleTimeBuff(2001, 1, null);
            story.AddTimeEvent(3, 1, null);
            story.Months = 11;
            // From month 11 one turn reaches 12, uses up the one-turn buff and the timed event,
            // and leaves events 3 and 4 queued.
            story.DoTurn(1);
            Assert.Equal(12, story.Months);
            Assert.Empty(story.StoryData.TimelinessBuff);
            Assert.Empty(story.StoryData.TimelinessEvents);
            Assert.Equal(new[] { 3, 4 }, StoryEventManager.instance.EventQueue.Select(e => e.EventId));

            // Even after the event manager exits and a new user is created, Load brings back the
            // month and the queue.
            story.Save();
            StoryEventManager.instance.Exit();
            Singleton<UserMgr>.instance.CreateUser("again");
            story.Load();
            Assert.Equal(12, story.Months);
            Assert.Equal(new[] { 3, 4 }, StoryEventManager.instance.EventQueue.Select(e => e.EventId));
            End();
        }

        /// <summary>The files and profile in process, with a new story loaded (no city nodes: no map).</summary>
        private static StoryManager Begin()
        {
            // Each call gets a new temp folder for the client files, while End deletes
            // Application.persistentDataPath rather than this folder by name.
            InProcess.LoadClientFiles(Directory.CreateTempSubdirectory().FullName);
            Singleton<StoryManager>.instance.Load();
            return Singleton<StoryManager>.instance;
        }

        private static void End()
        {
            StoryEventManager.instance.Exit();
            EngineLoop.Reset();
            Directory.Delete(Application.persistentDataPath, true);
        }
    }
}
