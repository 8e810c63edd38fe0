/*
 * Checks that the skin CSV tables load through CNBCSVModelManager and that CNBSkinManager acts on
 * their rows. The first test resolves each table name through the divide group's
 * AdjustResourcePath and spot-checks fields of known background, cannon and bullet rows. The
 * second replaces the background table with two rows and checks that one is queued in
 * ReadyUnlockSkinDic after Init. The third shows that a bad ID aborts the load.
 */
using System;
using System.Linq;
using CNBGame;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>J14, data side: the skin tables load through the CSV models as CNBSkinManager loads them.</summary>
    public class SkinTablesTests : GameTest
    {
        [Fact]
        public void SkinTablesLoadWithTheirFields()
        {
            var group = Singleton<CNBDivideGroupManager>.Instance;
            // ToList reads the whole table once, so the Single and Contains checks below work on
            // one list.
            var maps = CNBCSVModelManager.GetUnlockBackGroundConditionModels(group.AdjustResourcePath("CNBStoreBackgroundItemConfigPlaneMode")).ToList();
            var cannons = CNBCSVModelManager.GetUnlockCannonConditionModels(group.AdjustResourcePath("CNBStoreCannonItemConfigPlaneMode")).ToList();
            var bullets = CNBCSVModelManager.GetUnlockBulletConditionModels(group.AdjustResourcePath("CNBStoreBulletItemConfigPlaneMode")).ToList();

            var map = maps.Single(m => m.ID == 101);
            Assert.Equal("cnb_map101", map.Name);
            Assert.Equal(1, map.Order);
            Assert.Contains(maps, m => m.Type == 8 && m.UnlockNumber == 20);
            var cannon = cannons.Single(c => c.ID == 230);
            Assert.Equal(100, cannon.BasicPower);
            Assert.Contains(bullets, b => b.ID == 318 && b.Name == "cnb_bullet");
        }

        /// <summary>A cannon-count background already earned by the owned cannons is queued at start.</summary>
        [Fact]
        public void EarnedCannonCountBackgroundIsQueuedAtStart()
        {
            // Row 104 has Type 9 and UnlockNumber 1, a threshold the test expects the owned
            // cannons to meet already, so Init should queue it.
            EngineLoop.SetAsset("CSVTable/group_1/CNBStoreBackgroundItemConfigPlaneMode", new TextAsset("ID,Order,Name,Type,UnlockNumber,Description,Color\n101,1,a,1,0,d,1\n104,2,b,9,1,d,1\n"));
            Singleton<FennoTro.CNBSkinManager>.Instance.Init();

            Assert.True(Singleton<FennoTro.CNBSkinManager>.Instance.ReadyUnlockSkinDic.ContainsKey(104));
        }

        [Fact]
        public void NonNumericIdStopsTheLoad()
        {
            // The path is passed as is rather than through AdjustResourcePath, so it matches the
            // asset set under CSVTable/group_1.
            EngineLoop.SetAsset("CSVTable/group_1/BadSkins", new TextAsset("ID,Order,Name\n10x,1,skin\n"));

            // ToList forces the parse inside the lambda so the exception surfaces there; "10x"
            // cannot be read as an integer ID.
            Assert.Throws<FormatException>(() => CNBCSVModelManager.GetUnlockBulletConditionModels("group_1/BadSkins").ToList());
        }
    }
}
