using System.Reflection;
using CNBData;
using CNBGame;
using CNBWindow;
using FennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Issue 3: the saved profile, notifications and the window managers, through the game's classes.</summary>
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
            typeof(Singleton<CNBPrefsHelper>).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);

            Assert.Equal(1234, data.Coin);
            Assert.Equal(56, data.Diamond);
            Assert.Equal(42, data.Vitality);
            Assert.False(data.SoundStatus);
            Assert.False(data.VibrateStatu);
            Assert.Equal(7, CNBGameData.Instance.GameLevel);
            Assert.Equal(98765d, CNBGameData.Instance.BestScore);
        }

        /// <summary>CNBFrontContent (cannon mode) re-applies the map skin on each OnMapSkinChange post and gets none once it is destroyed.</summary>
        [Fact]
        public void ObserverGetsPostsUntilRemoved()
        {
            Singleton<CNBSkinManager>.Instance.Init();
            CNBGameController.Instance.CurGameMode = CNBGameModeConfig.CNBGameModeType.Cannon;
            var go = new GameObject("FrontContent", typeof(Image));
            var front = go.AddComponent<CNBFrontContent>();
            var image = go.GetComponent<Image>();
            EngineLoop.Tick(0.02f);
            Assert.Equal("cnb_map101_frontContent", image.sprite.name);

            CNBDataMananger.Instance.CurrentMapSkinID = 102;
            NotificationCenter.DefaultCenter.PostNotification(null, CNBGameNotificationConst.OnMapSkinChange);
            Assert.Equal("cnb_map102_frontContent", image.sprite.name);

            Object.Destroy(front);
            EngineLoop.Tick(0.02f);
            CNBDataMananger.Instance.CurrentMapSkinID = 103;
            NotificationCenter.DefaultCenter.PostNotification(null, CNBGameNotificationConst.OnMapSkinChange);
            Assert.Equal("cnb_map102_frontContent", image.sprite.name);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>The normal and top windows each show, find and close a view (a second show reuses the open one); a missing prefab gives the blank placeholder.</summary>
        [Fact]
        public void WindowsShowFindAndCloseViews()
        {
            var normal = Singleton<CNBNormalWindow>.Instance;
            TestEnv.Child(EngineLoop.CreatePrefab("Prefabs/View/Plain/SampleView"), "Title", typeof(Text));
            var view = normal.ShowView("Plain/SampleView");
            Assert.Equal("Window(Normal)", view.transform.parent.name);
            Assert.NotNull(view.transform.Find("Title"));
            Assert.Same(view, normal.GetView("Plain/SampleView"));
            Assert.Same(view, normal.ShowView("Plain/SampleView"));
            normal.CloseView("Plain/SampleView");
            EngineLoop.Tick(0.02f);
            Assert.True(view == null);
            Assert.False(normal.CheckView("Plain/SampleView"));

            var top = Singleton<CNBTopWindow>.Instance;
            top.CreateWindow();
            TestEnv.Child(EngineLoop.CreatePrefab("Prefabs/View/Plain/TopView"), "Title", typeof(Text));
            var dialog = top.ShowView("Plain/TopView");
            Assert.Equal("Window(5)", dialog.transform.parent.name);
            Assert.NotNull(dialog.transform.Find("Title"));
            Assert.True(top.CheckView("Plain/TopView"));
            top.CloseView("Plain/TopView");
            EngineLoop.Tick(0.02f);
            Assert.True(dialog == null);
            Assert.False(top.CheckView("Plain/TopView"));

            var blank = top.ShowView("NoSuchView");
            Assert.Equal("NoSuchView(Clone)", blank.name);
            Assert.Equal(0, blank.transform.childCount);
            Assert.True(top.CheckView("NoSuchView"));
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
