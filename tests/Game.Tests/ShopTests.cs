/*
 * Drives the shop windows with scripted UI commands (click, wait, show) and checks the printed UI
 * text, together with profile fields read in process. The race-shop test edits the saved profile
 * in process and then hands it to a separate host process. The item-shop test opens its window in
 * an in-process host. The timer test needs no window and calls ShopManager directly.
 */
using System;
using System.IO;
using ProtoBuf;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shops (ShopManager, ShopWindow): buying, exchanges and their restock, the item shop's paid refresh.</summary>
    public class ShopTests
    {
        /// <summary>
        /// Path prefix of the shop window in the UI tree; each command appends a child path to it.
        /// </summary>
        private const string Shop = "UI Root/shop_window(Clone)/";

        [Fact]
        public void TheRaceShopSellsForPointsUntilItsExchangesRunOutThenRestocks()
        {
            using (HostProcess host = new HostProcess().PastTheGuide())
            {
                InProcess.LoadClientFiles(host.DataDir);
                // The points are set in process and saved into the host's data folder, so the host
                // process starts with 500 race points.
                Singleton<UserMgr>.instance.CurrentUser.RacePoints = 500;
                Singleton<UserMgr>.instance.SaveUserData();
                EngineLoop.Reset();

                string buy = "click " + Shop + "Panel_buy/btn_buy";
                // Worked trace: two buys take 500 to 300, so an item on the first shelf costs 100.
                // The third buy is refused with the bubble and the count stays at 2 / 2. After the
                // 3600-second wait one more buy goes through, giving 200. The second shelf then
                // takes 200 to 50, a price of 150.
                string output = host.RunFromMenu("click UI Root/challenge_mode_select_window(Clone)/Panel1/race_btn", "wait 1",
                    "click UI Root/tips_window(Clone)/btn_ok", "wait 5", "click UI Root/competition_window(Clone)/btn_exchange", "wait 1",
                    "click " + Shop + "shop/shop_1(Clone)", buy, "wait 0.5", buy, "wait 0.5", buy, "wait 1",
                    "show " + Shop + "gold", "show " + Shop + "shop/shop_1(Clone)/exchange", "show UI Root/bubble_window(Clone)",
                    "wait 3600", "click " + Shop + "shop/shop_1(Clone)", buy, "wait 1", "show " + Shop + "gold",
                    "click " + Shop + "shop/shop_1(Clone)#2", buy, "wait 1", "show " + Shop + "gold");
                Assert.Contains("gold\n  txt  \"300\"", output);
                Assert.Contains("txt  \"Exchanged: 2 / 2\"", output);
                Assert.Contains("\"No exchanges left for this item.\"", output);
                Assert.Contains("gold\n  txt  \"200\"", output);
                // The second shelf sells for its own price.
                Assert.Contains("gold\n  txt  \"50\"", output);
            }
        }

        /// <summary>Only a story shop event opens the item shop, so the test opens it the same way in an in-process host.</summary>
        [Fact]
        public void TheItemShopRefreshCostsMoreEachTimeUpToTheDailyCap()
        {
            string dir = SdkTests.StartHost();
            User user = Singleton<UserMgr>.instance.CurrentUser;
            user.Currency = 100;
            Singleton<ShopManager>.instance.OpenShopWindow(ShopManager.ShopType.item_shop);
            string refresh = "click " + Shop + "F5/btn_sure";
            // The first refresh takes 100 to 90, and the label then asks 20 for the next one.
            string output = SdkTests.Run("wait 1", refresh, "show " + Shop + "F5_need");
            Assert.Equal(90u, user.Currency);
            Assert.Contains("lab_num  \"20\"", output);

            // The second refresh takes 90 to 70, and the third click meets the 2/2 cap and charges
            // nothing.
            Assert.Contains("\"(2/2)\"", SdkTests.Run(refresh, refresh, "show " + Shop + "F5"));
            Assert.Equal(70u, user.Currency);
            Assert.Equal(2, user.RefreshShopNum);

            string buy = "click " + Shop + "Panel_buy/btn_buy";
            // Two buys of the same shelf sell it out once: a single item is marked sold and the
            // currency drops by its price only once.
            SdkTests.Run("click " + Shop + "shop/shop_1(Clone)", buy, buy, "wait 1");
            ShopItemProto sold = Assert.Single(user.ShopItemData, item => item.isSellOut);
            Assert.Equal(70u - Table.data_ShoplItemManager.instance.Find(sold.itemId).price, user.Currency);
            Assert.Contains("sellout\n", SdkTests.Run("show " + Shop + "shop/shop_1(Clone)"));
            SdkTests.EndHost(dir);
        }

        [Fact]
        public void SavedShopTimersThatRanOutResetOnLoad()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            InProcess.LoadClientFiles(dir);
            User user = Singleton<UserMgr>.instance.CurrentUser;
            string past = Utility.ConvertDateTimeInt(DateTime.Now.AddDays(-1)).ToString();
            user.RefreshShopNum = 2;
            user.ItemShopRefreshDate = past;
            user.ShopRaceData.Add(new RaceItemProto { itemId = 201, exchangeNumber = 2, RefreshDate = past });

            // The saved dates lie a day back, so Initialize zeroes the refresh count and the race
            // item's exchanges and gives the item a refresh date still ahead.
            Singleton<ShopManager>.instance.Initialize();
            Assert.Equal(0, user.RefreshShopNum);
            Assert.Equal(0, user.ShopRaceData[0].exchangeNumber);
            Assert.True(Utility.GetCDTime(user.ShopRaceData[0].RefreshDate) > 0);
            Singleton<ShopManager>.instance.Update(3601);
            Assert.Equal(0, user.ShopRaceData[0].exchangeNumber);
            EngineLoop.Reset();
            Directory.Delete(dir, true);
        }
    }
}
