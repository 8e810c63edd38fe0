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

        [Fact]
        public void NonNumericIdStopsTheLoad()
        {
            EngineLoop.SetAsset("CSVTable/group_1/BadSkins", new TextAsset("ID,Order,Name\n10x,1,skin\n"));

            Assert.Throws<FormatException>(() => CNBCSVModelManager.GetUnlockBulletConditionModels("group_1/BadSkins").ToList());
        }
    }
}
