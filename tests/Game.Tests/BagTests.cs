/*
 * Drives the bag window and the bag's data classes, either through scripted host runs or through
 * direct calls in this process. Each UI case seeds a profile with With, which grants items through
 * Grant, forces gear quality to 1 and saves the profile. It then scripts clicks, waits and shows
 * through RunFromMenu and checks the printed scene tree and the user_data.tbl that Profile reads
 * back. The in-process cases call Grant on a new temporary folder and inspect the MainPackage,
 * EquipPackage and UserMgr singletons directly. They then delete the persistent data folder,
 * because these singletons and files outlive a single case.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The bag (MainPackageWindow, MainPackage, EquipPackage): browse, gear, upgrades, grants and spending.</summary>
    public class BagTests
    {
        /// <summary>
        /// Root of the bag window in the printed scene tree; the click and show commands below are
        /// built on it.
        /// </summary>
        private const string Bag = "UI Root/bag_window(Clone)/";
        /// <summary>
        /// Opens the bag from the menu's bag button; every UI case here begins with it.
        /// </summary>
        private const string OpenBag = "click UI Root/challenge_mode_select_window(Clone)/btn_bag";
        /// <summary>
        /// Clicks the first cloned item button in the first tab panel, which is how these cases
        /// select the first or only bag piece.
        /// </summary>
        private const string FirstSlot = "click " + Bag + "Panel_Btn/Panel_show1/show_btn_temp(Clone)";
        /// <summary>
        /// Prefix of the panel for the worn piece, which holds the strengthen, upgrade and awaken
        /// buttons used below.
        /// </summary>
        private const string InUse = Bag + "Panel/Panel_inuse/";

        /// <summary>A host whose profile holds these items: "id:count", or "id:1:a" for awakened gear; all gear is of quality 1.</summary>
        private static HostProcess With(params string[] items)
        {
            // PastTheGuide gives a host whose profile has already finished the guide, so
            // RunFromMenu starts at the menu; its data folder is then rewritten in this process
            // before any run.
            HostProcess host = new HostProcess().PastTheGuide();
            // Loads the host's own data folder and grants the items into the in-process
            // singletons.
            Grant(host.DataDir, items);
            // Bag gear and worn gear are both set to quality 1, so upgrade costs and expected
            // results are fixed; for example, one upgrade must then save quality 2.
            Singleton<UserMgr>.instance.CurrentUser.EquipList.ForEach(e => e.quality = 1);
            Singleton<UserMgr>.instance.CurRole.CurEquipList.ForEach(c => c.equip.quality = 1);
            // The save writes the changed profile into the host's data folder, where the host run
            // will read it.
            Singleton<UserMgr>.instance.SaveUserData();
            EngineLoop.Reset();
            return host;
        }

        /// <summary>Loads the game's files and a new profile in dataDir, then grants the items through MainPackage.</summary>
        internal static MainPackage Grant(string dataDir, params string[] items)
        {
            // Every caller passes either a host's folder or a new temporary one, so each grant
            // starts from a freshly loaded profile.
            InProcess.LoadClientFiles(dataDir);
            // Picks the default battle role and binds its worn gear in EquipPackage, so CurRole
            // and CurWeaponEquip are set before any item arrives.
            Singleton<UserMgr>.instance.DoSetDefaultBattleRoleID();
            Singleton<EquipPackage>.instance.SetRoleCurEquip(Singleton<UserMgr>.instance.CurRole);
            MainPackage bag = Singleton<MainPackage>.instance;
            // Empties allItems, so counts such as Bag: 2/18 come only from these grants.
            bag.allItems.Clear();
            foreach (string item in items)
            {
                // "20101:1:a" splits into id 20101, count 1 and a third part, which makes the
                // awakened flag true; "10101:3" gives id 10101, count 3 and false. Any third part
                // counts, not only a, and a malformed number makes Parse throw.
                string[] part = item.Split(':');
                bag.AddItem(uint.Parse(part[0]), int.Parse(part[1]), part.Length > 2, false);
            }
            return bag;
        }

        /// <summary>
        /// Deserializes user_data.tbl from the host's data folder with protobuf-net; each call
        /// reads the file again, so it sees every save made since the last call.
        /// </summary>
        private static ProtoBuf.UserDataProto Profile(HostProcess host)
        {
            using (FileStream file = File.OpenRead(Path.Combine(host.DataDir, "user_data.tbl")))
            {
                return ProtoBuf.Serializer.Deserialize<ProtoBuf.UserDataProto>(file);
            }
        }

        /// <summary>
        /// Gear the first role wears in the given slot; these cases use slot 1 for the weapon and
        /// slot 2 for the cloak. First throws when no worn entry has that slot.
        /// </summary>
        private static ProtoBuf.EquipProto Worn(ProtoBuf.UserDataProto profile, uint slot)
        {
            return profile.RoleList[0].curEquipList.First(c => c.equipType == slot).equip;
        }

        /// <summary>
        /// Count of the item in the saved list, or 0 when there is no entry; Find takes the first
        /// match, so a repeated id would count only its first entry.
        /// </summary>
        private static int Count(ProtoBuf.UserDataProto profile, uint itemId)
        {
            ProtoBuf.ItemProto item = profile.ItemList.Find(i => i.ItemId == itemId);
            return item == null ? 0 : item.Count;
        }

        [Fact]
        public void TheMenuBagListsItemsAndWornGearAndItsTabsFilter()
        {
            // Three of 10101 form one stack and the awakened 20101 is one piece, so the bag counts
            // two entries out of 18 places.
            using (HostProcess host = With("10101:3", "20101:1:a"))
            {
                // The back panel and the second tab panel are shown before zawu_btn is clicked and
                // the first panel after, so the output holds the panels from before and after the
                // tab change.
                string output = host.RunFromMenu(OpenBag, "wait 3", "show " + Bag + "back", "show " + Bag + "Panel_Btn/Panel_show2",
                    "click " + Bag + "zawu_btn", "show " + Bag + "Panel_Btn/Panel_show1");
                Assert.Contains("lab_blank  \"Bag: 2/18\"", output);
                Assert.Contains("cloak_btn\n    lab_equip_name  \"Swordsman's Cloak\"", output);
                // The stone appears in the second panel first and in the first panel after the
                // click, which shows the tab refills the first panel with its own items.
                Assert.Contains("Panel_show2\n  show_btn_temp(Clone)\n    lab_equip_name  \"[3c9cff]Enhance Stone[-]\"", output);
                Assert.Contains("Panel_show1\n  show_btn_temp(Clone)\n    lab_equip_name  \"[3c9cff]Enhance Stone[-]\"", output);
            }
        }

        [Fact]
        public void ASlotShowsTheBagPieceBesideTheWornOneAndLosesItsNewMark()
        {
            using (HostProcess host = With("20101:1:a"))
            {
                // A granted piece is saved with IsNew set; selecting it in the bag must clear the
                // mark and save it, as the check after the run shows.
                Assert.True(Profile(host).EquipList[0].IsNew);
                string output = host.RunFromMenu(OpenBag, "wait 2", FirstSlot, "wait 1", "show " + Bag + "Panel");
                // Both awaken titles must appear: the selected bag piece is awakened and the worn
                // sword is not, and the panel shows them side by side.
                Assert.Contains("lab_awaken_title  \"Awakened Effects\"", output);
                Assert.Contains("lab_awaken_title  \"Awakened Effects (not awakened)\"", output);
                Assert.Contains("inuse_name  \"[ffffff]Swordsman's Sword + 0[-]\"", output);
                Assert.False(Profile(host).EquipList[0].IsNew);
            }
        }

        [Fact]
        public void TheStatsPanelShowsTheHerosFullHpWithTheWornGear()
        {
            using (HostProcess host = With())
            {
                ProtoBuf.UserDataProto profile = Profile(host);
                // Expected health is the role's attribute at index 1 plus the sum of the type 1
                // values on the slot 2 gear. For example, 1000 plus one value of 200 gives 1200,
                // which the label must show as 1200/1200.
                int hp = (int)(profile.RoleList[0].AttrArray[1] + Worn(profile, 2).typeValues.Where(v => v.type == 1).Sum(v => v.value));
                Assert.Contains("Lab_value  \"" + hp + "/" + hp + "\"", host.RunFromMenu(OpenBag, "wait 2", "show " + Bag + "Panel_statebar/hp"));
            }
        }

        [Fact]
        public void ChangingToABagWeaponWearsItAndSavesIt()
        {
            using (HostProcess host = With("20101:1:a"))
            {
                // btn_change wears the selected bag piece, and the weapon button and the worn name
                // label are shown afterwards.
                string output = host.RunFromMenu(OpenBag, "wait 2", FirstSlot, "wait 1", "click " + Bag + "Panel/Panel_inbag/btn_change", "wait 2",
                    "show " + Bag + "back/equip_btn", "show " + Bag + "Panel/Panel_inbag/icon_inuse/inuse_name");
                Assert.Contains("equip_btn\n  lab_equip_name  \"[3c9cff]Swordsman's Sword[-]\"", output);
                Assert.Contains("inuse_name  \"[ffffff]Swordsman's Sword + 0[-]\"", output);
                ProtoBuf.UserDataProto profile = Profile(host);
                // The saved slot 1 holds the awakened sword and the saved bag list is empty, so
                // the plain weapon it replaced was not saved as bag gear.
                Assert.True(Worn(profile, 1).IsWake);
                Assert.Empty(profile.EquipList);
            }
        }

        [Fact]
        public void StrengtheningTheWornWeaponSpendsAStoneAndRaisesItsLevel()
        {
            // One strengthening leaves two of the three stones, and StrengthList records weapon
            // level 1 in the saved profile.
            using (HostProcess host = With("10101:3"))
            {
                string output = host.RunFromMenu(OpenBag, "wait 2", "click " + Bag + "back/equip_btn", "wait 1",
                    "click " + InUse + "Panel_btn/btn_qianghua", "wait 1", "click " + InUse + "Panel_qianghua/qianghua_sure", "wait 1",
                    "show " + InUse + "icon_inuse/inuse_name", "show " + InUse + "Panel_qianghua/item_grid");
                Assert.Contains("\"[ffffff]Swordsman's Sword + 1[-]\"", output);
                Assert.Contains("item_cost  \"2 / 2\"", output);
                ProtoBuf.UserDataProto profile = Profile(host);
                Assert.Equal(2, Count(profile, 10101));
                Assert.Equal(1, profile.StrengthList[0].WeaponLevel);
            }
        }

        [Fact]
        public void UpgradingAnAwakenedWeaponSpendsStonesAndGoldAndRaisesItsQuality()
        {
            // 500 of item 10000 is read back as Gold; the upgrade takes one 10102 and 300 gold, so
            // the saved values are 1 stone and 400 gold, with quality lifted from 1 to 2.
            using (HostProcess host = With("10102:2", "10000:500", "20101:1:a"))
            {
                // The awakened sword is worn first, because the upgrade button is on the worn
                // weapon's panel.
                string output = host.RunFromMenu(OpenBag, "wait 2", FirstSlot, "wait 1", "click " + Bag + "Panel/Panel_inbag/btn_change", "wait 2",
                    "click " + Bag + "back/equip_btn", "wait 1", "click " + InUse + "Panel_btn/btn_shengpin", "wait 1",
                    "click " + InUse + "Panel_shengpin/shengpin_sure", "wait 1", "show " + InUse + "Panel_shengpin");
                Assert.Contains("money_cost  \"300Gold\"", output);
                Assert.Contains("attribute_before  \"10%\"", output);
                ProtoBuf.UserDataProto profile = Profile(host);
                Assert.Equal(2, Worn(profile, 1).quality);
                Assert.Equal(1, Count(profile, 10102));
                Assert.Equal(400u, profile.Gold);
            }
        }

        [Fact]
        public void AwakeningTheWornCloakSpendsAStoneAndSavesItsBuff()
        {
            using (HostProcess host = With("10103:1"))
            {
                // The cloak's awaken panel is opened, the bag is closed and reopened, and the
                // panel is opened again before it is shown and confirmed.
                string output = host.RunFromMenu(OpenBag, "wait 2", "click " + Bag + "back/cloak_btn", "wait 1", "click " + InUse + "Panel_btn/btn_juexing",
                    "wait 1", "click " + Bag + "btn_close", "wait 1", OpenBag, "wait 2", "click " + Bag + "back/cloak_btn", "wait 1",
                    "click " + InUse + "Panel_btn/btn_juexing", "wait 1", "show " + Bag + "Panel/Panel_juexing/Panel/GameObject",
                    "click " + Bag + "Panel/Panel_juexing/Panel/btn_sure", "wait 1", "show " + InUse + "lab_awaken_title");
                // Exactly one Awaken Stone in the output means the shown cost list has one stone
                // row, even though the panel was opened twice.
                Assert.Single(Regex.Matches(output, "Awaken Stone"));
                Assert.Contains("lab_awaken_title  \"Awakened Effects\"", output);
                ProtoBuf.UserDataProto profile = Profile(host);
                // The saved cloak is awakened with one buff, and the single stone has been spent.
                Assert.True(Worn(profile, 2).IsWake);
                Assert.Single(Worn(profile, 2).BuffList);
                Assert.Equal(0, Count(profile, 10103));
            }
        }

        [Fact]
        public void DecomposingAnAwakenedPieceGivesItsAwardAndRemovesIt()
        {
            using (HostProcess host = With("20101:1:a"))
            {
                // The decompose button is clicked, cancelled, and then clicked again before being
                // confirmed, so the cancelled request must spend nothing.
                const string Decompose = "click " + Bag + "Panel/Panel_inbag/Panel_btn/btn_fenjie";
                string output = host.RunFromMenu(OpenBag, "wait 2", FirstSlot, "wait 1", Decompose, "wait 1", "click " + Bag + "Panel/Panel_fenjie/Panel/btn_cancel",
                    Decompose, "wait 1", "show " + Bag + "Panel/Panel_fenjie", "click " + Bag + "Panel/Panel_fenjie/Panel/btn_sure", "wait 1", "show " + Bag + "back/lab_blank");
                // The award list in the shown panel names the Awaken Stone exactly once.
                Assert.Single(Regex.Matches(output, "lab_amount  \"\\[3c9cff\\]Awaken Stone"));
                // After decomposing, the bag counts two entries again: the piece is gone and its
                // award adds 2 of 10101 and 1 of 10103.
                Assert.Contains("\"Bag: 2/18\"", output);
                ProtoBuf.UserDataProto profile = Profile(host);
                Assert.Empty(profile.EquipList);
                Assert.Equal(2, Count(profile, 10101));
                Assert.Equal(1, Count(profile, 10103));
            }
        }

        [Fact]
        public void DiscardingAPlainPieceAsksFirstThenDropsIt()
        {
            using (HostProcess host = With("20101:1:a"))
            {
                // Wearing the awakened sword leaves the plain sword it replaced in the first slot;
                // on that piece the same fenjie button asks to discard it instead of decomposing.
                string output = host.RunFromMenu(OpenBag, "wait 2", FirstSlot, "wait 1", "click " + Bag + "Panel/Panel_inbag/btn_change", "wait 2",
                    "click " + Bag + "Panel/Panel_inbag/Panel_btn/btn_fenjie", "wait 1", "show UI Root/tips_window(Clone)/lab_content",
                    "click UI Root/tips_window(Clone)/btn_ok", "wait 1", "show " + Bag + "back/lab_blank");
                Assert.Contains("\"Discard Swordsman's Sword?\"", output);
                // After OK on the tip the bag is empty.
                Assert.Contains("\"Bag: 0/18\"", output);
            }
        }

        [Fact]
        public void ASupplyPackOpensOnGainAndAGiftBagWaitsInTheBag()
        {
            // With no items, Grant gives a fresh profile in a new temporary folder.
            MainPackage bag = Grant(Directory.CreateTempSubdirectory().FullName);
            // SortOut runs only when SearchBingData(7) returns an empty list, so it is not
            // repeated when that data is already there.
            if (Singleton<AwardManage>.instance.SearchBingData(7).Count == 0)
            {
                Singleton<AwardManage>.instance.SortOut();
            }
            bag.AddItem(10202, 1);
            bag.AddItem(10201, 1);
            // The sorted item ids must be exactly 10102, 10103 and 10201: 10202 leaves no entry of
            // its own, and 10201 stays as itself.
            Assert.Equal(new uint[] { 10102, 10103, 10201 }, Singleton<UserMgr>.instance.CurrentUser.ItemList.Select(i => i.ItemId).OrderBy(i => i));
            // Deletes the persistent data folder recursively, so files from this case do not carry
            // into later ones.
            Directory.Delete(Application.persistentDataPath, true);
        }

        [Fact]
        public void TheBagCloseButtonReturnsToTheMenuOrTheFighterScreen()
        {
            // Root of the fighter screen in the printed tree.
            const string Fighter = "UI Root/character_select_new(Clone)/";
            using (HostProcess host = With())
            {
                // The bag is first closed from the menu, then reopened from the fighter screen
                // through btn_role, a character button and btn_equitment, and closed again.
                string output = host.RunFromMenu(OpenBag, "wait 2", "click " + Bag + "btn_close", "wait 1", "show UI Root/challenge_mode_select_window(Clone)",
                    "click UI Root/challenge_mode_select_window(Clone)/btn_role", "wait 1", "click " + Fighter + "Panel1/slot1/choose/btn_panel/character_button1",
                    "wait 1", "click " + Fighter + "Panel2/btn_equitment", "wait 1", "show " + InUse + "icon_inuse/eq_type",
                    "click " + Bag + "btn_close", "wait 1", "show UI Root");
                Assert.Contains("challenge_mode_select_window(Clone)\n  challenge_btn", output);
                // The eq_type label proves the bag opened on the worn cloak; the last tree must
                // show the fighter screen with Panel2 active and the bag inactive, so closing
                // returned to the screen that opened it.
                Assert.Contains("eq_type  \"[ffffff]Class: Swordsman  Cloak[-]\"", output);
                Assert.Contains("  character_select_new(Clone)\n    Panel1 (inactive)\n    Panel2\n", output);
                Assert.Contains("  bag_window(Clone) (inactive)", output);
            }
        }

        [Fact]
        public void GrantsStackPropsAddCurrencyAndKeepOnlyAwakenedGearOutsideTheStory()
        {
            // Standard error is pointed at log only while Grant runs and is restored at once, so
            // any message written during the grants can be checked below.
            TextWriter stderr = Console.Error;
            StringWriter log = new StringWriter();
            Console.SetError(log);
            // Gold 50, a stone stack granted as 2 and then 1, and one plain and one awakened
            // 20101, granted outside story and arena modes.
            MainPackage bag = Grant(Directory.CreateTempSubdirectory().FullName, "10000:50", "10101:2", "10101:1", "20101:1", "20101:1:a");
            Console.SetError(stderr);
            User user = Singleton<UserMgr>.instance.CurrentUser;
            // The saved lists hold Gold 50, one item entry of count 3 and a single piece, the
            // awakened one with one buff, while allItems holds three entries.
            Assert.Equal(50u, user.Gold);
            Assert.Equal(3, user.ItemList.Single().Count);
            Assert.Single(user.EquipList[0].BuffList);
            Assert.Single(user.EquipList);
            Assert.Equal(3, bag.allItems.Count);
            Assert.DoesNotContain("Buff", log.ToString());
            Directory.Delete(Application.persistentDataPath, true);
        }

        [Fact]
        public void SpendingTakesOnlyWhatIsThere()
        {
            // Gold 50 and two stones; both refused requests ask for more than there is and return
            // false.
            MainPackage bag = Grant(Directory.CreateTempSubdirectory().FullName, "10000:50", "10101:2");
            Assert.False(bag.UseCurrency(60, GameDef.EMoneyType.Gold));
            Assert.False(bag.DecItem(10101, 3));
            // The exact spends still succeed after the refusals, which shows the refused requests
            // took nothing.
            Assert.True(bag.IsItemEnoughDec(10000, 50));
            Assert.True(bag.DecItem(10000, 50));
            Assert.True(bag.DecItem(10101, 2));
            // A stack spent down to zero leaves no entry in ItemList, and gold read through item
            // 10000 falls to 0.
            Assert.Equal(0, bag.GetItemCount(10101));
            Assert.Equal(0u, Singleton<UserMgr>.instance.CurrentUser.Gold);
            Assert.Empty(Singleton<UserMgr>.instance.CurrentUser.ItemList);
            Directory.Delete(Application.persistentDataPath, true);
        }

        [Fact]
        public void ARestartBringsBackTheWornAwakenedGearButNotPlainBagGear()
        {
            using (HostProcess host = With("20101:1:a"))
            {
                // The swap in the first run leaves the plain sword in the bag, 1/18.
                Assert.Contains("\"Bag: 1/18\"", host.RunFromMenu(OpenBag, "wait 2", FirstSlot, "wait 1", "click " + Bag + "Panel/Panel_inbag/btn_change", "wait 2",
                    "show " + Bag + "back/lab_blank"));
                // The second run reads the saved profile: the bag is empty, and the awakened sword
                // is still on the weapon button.
                string output = host.RunFromMenu(OpenBag, "wait 2", "show " + Bag + "back");
                Assert.Contains("\"Bag: 0/18\"", output);
                Assert.Contains("equip_btn\n    lab_equip_name  \"[3c9cff]Swordsman's Sword[-]\"", output);
            }
        }

        [Fact]
        public void TheModelsWearTheGearOncePerSlot()
        {
            using (HostProcess host = With("20101:1:a"))
            {
                // monsterNode is shown before the swap and select_scene/juese after it.
                string output = host.RunFromMenu(OpenBag, "wait 2", "show " + Bag + "back/monsterNode", FirstSlot, "wait 1",
                    "click " + Bag + "Panel/Panel_inbag/btn_change", "wait 2", "show select_scene/juese");
                // The role model must carry one weapon object and one cloak object.
                Assert.Contains("role_1(Clone)\n      ui_weapon_1(Clone)\n      ui_cloak_1(Clone)", output);
                // Cutting at the last juese keeps only the tree from after the swap, where each of
                // ui_weapon_1 and ui_cloak_1 must match once, so wearing the new piece did not add
                // a second model part.
                string hero = output.Substring(output.LastIndexOf("juese"));
                Assert.Single(Regex.Matches(hero, "ui_weapon_1"));
                Assert.Single(Regex.Matches(hero, "ui_cloak_1"));
            }
        }

        [Fact]
        public void LeavingAnArenaRunDropsItsPlainGearAndFreesItsAwakenedGear()
        {
            // The grant runs in arena mode, so its gear is tagged ArenaWay; the mode is set back
            // to None right after, so later steps and cases do not inherit it.
            Global.GameMode = EGameMode.ArenaMode;
            MainPackage bag = Grant(Directory.CreateTempSubdirectory().FullName, "20101:1", "20102:1:a");
            Global.GameMode = EGameMode.None;
            // Of the two granted pieces, only the awakened one is returned.
            Assert.Single(bag.DoGetArenaWayAwakeEquip());
            // After ResetArenaEquip one entry remains, still tagged ArenaWay; DoClearWayType then
            // sets its WayType to None.
            Singleton<EquipPackage>.instance.ResetArenaEquip(Singleton<UserMgr>.instance.CurRole);
            Assert.Equal(Item.GetWayType.ArenaWay, bag.allItems.Single().WayType);
            bag.DoClearWayType();
            Assert.Equal(Item.GetWayType.None, bag.allItems.Single().WayType);
            Directory.Delete(Application.persistentDataPath, true);
        }

        [Fact]
        public void StoryGearIsSavedLeavesTheBagBetweenVisitsAndGoesWhenTheStoryEnds()
        {
            // Story mode is set only for the grant and reset right after, so the piece is granted
            // as story gear.
            Global.GameMode = EGameMode.StoryMode;
            MainPackage bag = Grant(Directory.CreateTempSubdirectory().FullName, "20101:1");
            Global.GameMode = EGameMode.None;
            EquipPackage gear = Singleton<EquipPackage>.instance;
            // The story piece is saved; ResetStoryEquip takes it out of allItems, InitStoryEquip
            // puts it back, and ClearStoryEquip removes it from both the bag and the saved list.
            Assert.Single(Singleton<UserMgr>.instance.CurrentUser.EquipList);
            gear.ResetStoryEquip();
            Assert.Empty(bag.allItems);
            gear.InitStoryEquip();
            Assert.Single(bag.allItems);
            gear.ClearStoryEquip();
            Assert.Empty(bag.allItems);
            Assert.Empty(Singleton<UserMgr>.instance.CurrentUser.EquipList);
            Directory.Delete(Application.persistentDataPath, true);
        }

        [Fact]
        public void TheBagHoldsNoMoreThanItsSize()
        {
            // Nineteen plain swords go into a bag of 18 places, so the last one is refused.
            MainPackage bag = Grant(Directory.CreateTempSubdirectory().FullName, Enumerable.Repeat("20101:1", 19).ToArray());
            Assert.Equal(18, bag.allItems.Count);
            // A stone is refused too when the bag is full, and its id gets no entry in ItemList.
            bag.AddItem(10101, 1, false, false);
            Assert.Equal(18, bag.allItems.Count);
            Assert.DoesNotContain(Singleton<UserMgr>.instance.CurrentUser.ItemList, i => i.ItemId == 10101);
            Directory.Delete(Application.persistentDataPath, true);
        }

        [Fact]
        public void UpgradesAreRefusedWithoutSpendingWhenACheckFails()
        {
            // Gold 50, one each of 10101 and 10102, and an awakened sword; the counts checked
            // below show none of them are spent.
            MainPackage bag = Grant(Directory.CreateTempSubdirectory().FullName, "10000:50", "10101:1", "10102:1", "20101:1:a");
            EquipPackage gear = Singleton<EquipPackage>.instance;
            // First throws when no awakened entry exists.
            Equipment awakened = (Equipment)bag.allItems.First(i => i.IsWake);
            // None of the five checks passes with these arguments.
            Assert.False(gear.CheckCanUpGrade(1, gear.CurWeaponEquip));
            Assert.False(gear.CheckCanUpGrade(1, awakened));
            Assert.False(gear.CheckCanUpGrade(4, awakened));
            Assert.False(gear.CheckCanStrength(1, 1, 1));
            Assert.False(gear.CheckCanStrength(1, 2, 1));
            // A refused check spends nothing: one of each stone remains.
            Assert.Equal(1, bag.GetItemCount(10101));
            Assert.Equal(1, bag.GetItemCount(10102));
            Directory.Delete(Application.persistentDataPath, true);
        }

        [Fact]
        public void ABlankCostRowBesideRealOnesStillSpendsTheRealCosts()
        {
            // 500 gold and one of each stone, so both upgrades can be paid for.
            MainPackage bag = Grant(Directory.CreateTempSubdirectory().FullName, "10000:500", "10101:1", "10102:1", "20101:1:a");
            EquipPackage gear = Singleton<EquipPackage>.instance;
            data_EquipQuality quality = data_EquipQualityManager.instance.Find(1);
            data_EquipEnhance enhance = gear.GetEquipEnhanceTable(1, 0, 1);
            // A default CostItemData row is appended to the shared quality row and to the shared
            // enhance row, beside their real cost rows.
            quality.costItemLs.list.Add(new data_EquipQuality.CostItemData());
            enhance.costItemLs.list.Add(new data_EquipEnhance.CostItemData());
            // Both checks must still pass and spend the real costs: both stones fall to 0 and gold
            // falls from 500 to 400.
            Assert.True(gear.CheckCanUpGrade(1, (Equipment)bag.allItems.First(i => i.IsWake)));
            Assert.True(gear.CheckCanStrength(1, 0, 1));
            Assert.Equal(0, bag.GetItemCount(10102));
            Assert.Equal(0, bag.GetItemCount(10101));
            Assert.Equal(400u, Singleton<UserMgr>.instance.CurrentUser.Gold);
            // The tables are shared in this process, so the appended rows are removed again; index
            // 1 is the appended row when each list held one row before.
            quality.costItemLs.list.RemoveAt(1);
            enhance.costItemLs.list.RemoveAt(1);
            Directory.Delete(Application.persistentDataPath, true);
        }

        [Fact]
        public void AnotherHerosGearIsNotWorn()
        {
            // 20201 is shown to be gear that the current hero cannot wear.
            using (HostProcess host = With("20201:1:a"))
            {
                string output = host.RunFromMenu(OpenBag, "wait 2", FirstSlot, "wait 1", "click " + Bag + "Panel/Panel_inbag/btn_change", "wait 1",
                    "show UI Root/tips_window(Clone)/lab_content", "show " + Bag + "back/equip_btn");
                // The refusal tip appears, the weapon button still names the Swordsman's Sword,
                // and the piece stays in the saved bag list.
                Assert.Contains("lab_content  \"The current character can't equip this item.\"", output);
                Assert.Contains("lab_equip_name  \"Swordsman's Sword\"", output);
                Assert.Single(Profile(host).EquipList);
            }
        }

        [Fact]
        public void AnAwakenedBagPieceIsKeptAfterARestart()
        {
            using (HostProcess host = With("10103:1", "20101:1:a"))
            {
                // The awakened sword is worn, then the plain sword it replaced is selected from
                // the weapon tab and awakened with the stone.
                host.RunFromMenu(OpenBag, "wait 2", FirstSlot, "wait 1", "click " + Bag + "Panel/Panel_inbag/btn_change", "wait 2", "click " + Bag + "wuqi_btn",
                    FirstSlot, "wait 1", "click " + Bag + "Panel/Panel_inbag/Panel_btn/btn_juexing", "wait 1",
                    "click " + Bag + "Panel/Panel_juexing/Panel/btn_sure", "wait 1");
                // A later run still counts one bag entry, and the single saved piece is awakened.
                Assert.Contains("\"Bag: 1/18\"", host.RunFromMenu(OpenBag, "wait 2", "show " + Bag + "back/lab_blank"));
                Assert.True(Profile(host).EquipList.Single().IsWake);
            }
        }
    }
}
