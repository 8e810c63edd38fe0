/*
 * Checks that the saved profile survives a reload from disk, and that a destroyed observer gets no
 * more notifications. The first test sets values through the data managers and saves them with
 * CNBPrefsHelper. It then reloads PlayerPrefs and resets the helper singleton, so the asserts read
 * through a newly built saver. The second test ticks a cannon-mode CNBFrontContent, destroys it,
 * ticks again, and then changes the map skin.
 */
using System.Reflection;
using CNBData;
using CNBGame;
using FennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 3: the saved profile and notifications, through the game's classes.</summary>
    public class FrameworkTests : GameTest
    {
        /// <summary>J2: the profile set through the data managers comes back from the PlayerPrefs file through a fresh saver.</summary>
        [Fact]
        public void SavedProfileComesBackFromDisk()
        {
            var data = CNBDataMananger.Instance;
            data.Coin = 1234;
            data.Diamond = 56;
            data.Vitality = 42;
            data.SoundStatus = false;
            data.VibrateStatu = false;
            CNBGameData.Instance.GameLevel = 7;
            CNBGameData.Instance.BestScore = 98765d;
            Singleton<CNBPrefsHelper>.Instance.SaveToDisk();

            PlayerPrefs.Reload();
            // Clearing the private static _instance makes the next
            // Singleton<CNBPrefsHelper>.Instance access build a new helper.
            typeof(Singleton<CNBPrefsHelper>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            Assert.Equal(1234, data.Coin);
            Assert.Equal(56, data.Diamond);
            Assert.Equal(42, data.Vitality);
            Assert.False(data.SoundStatus);
            Assert.False(data.VibrateStatu);
            Assert.Equal(7, CNBGameData.Instance.GameLevel);
            Assert.Equal(98765d, CNBGameData.Instance.BestScore);
        }

        /// <summary>CNBFrontContent (cannon mode) gets no OnMapSkinChange post once it is destroyed.</summary>
        [Fact]
        public void ObserverGetsNoPostsOnceRemoved()
        {
            Singleton<CNBSkinManager>.Instance.Init();
            CNBGameController.Instance.CurGameMode = CNBGameModeConfig.CNBGameModeType.Cannon;
            var go = new GameObject("FrontContent", typeof(Image));
            var front = go.AddComponent<CNBFrontContent>();
            // One tick lets the new component run its first frame before it is destroyed.
            EngineLoop.Tick(0.02f);

            Object.Destroy(front);
            // This tick lets Destroy take effect, since Unity removes destroyed objects at the end
            // of the frame.
            EngineLoop.Tick(0.02f);
            CNBDataMananger.Instance.CurrentMapSkinID = 103;
            // The sprite still has its skin-101 name, which shows the skin change reached no
            // handler.
            Assert.Equal("cnb_map101_frontContent", go.GetComponent<Image>().sprite.name);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
