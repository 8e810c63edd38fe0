/*
 * Builds small scenes around the game's UI components, runs the engine loop for set times and
 * checks the state each component leaves behind. Each test inherits GameTest, so TestEnv.Reset
 * runs before it starts. The helpers wire private fields through TestEnv.Set, as a prefab would,
 * and read them back through TestEnv.Get. Two tests set Time.timeScale to 0, so any animation that
 * still moves must be running on unscaled time. Tests that run frames end by checking that
 * EngineLoop.Errors is empty.
 */
using System.Linq;
using CNBUtil;
using EvveRix;
using FennoTro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>J25: the small UI components, on unscaled time where they run on it (the game pauses with timeScale 0).</summary>
    public class UIComponentTests : GameTest
    {
        /// <summary>
        /// Makes a child with a RectTransform and a T, stores that component in the owner's named
        /// private field and returns it. Because it is the same instance, a caller's change to it
        /// (such as a colour) is what the owner sees.
        /// </summary>
        private static T Bound<T>(Component owner, string field, GameObject parent, string name) where T : Component
        {
            var go = TestEnv.Child(parent, name, typeof(RectTransform), typeof(T));
            TestEnv.Set(owner, field, go.GetComponent<T>());
            return go.GetComponent<T>();
        }

        /// <summary>
        /// x and z are 0, so only the height matters to the gradient. The colour is only a marker
        /// that the gradient must overwrite.
        /// </summary>
        private static UIVertex Vert(float y) => new UIVertex { position = new Vector3(0, y, 0), color = new Color32(1, 2, 3, 4) };

        /// <summary>
        /// Reads the colours back in vertex index order, so the expected arrays follow the order in
        /// which the vertices were added.
        /// </summary>
        private static Color32[] Colours(VertexHelper vh)
        {
            return Enumerable.Range(0, vh.currentVertCount).Select(i =>
            {
                var v = new UIVertex();
                vh.PopulateUIVertex(ref v, i);
                return v.color;
            }).ToArray();
        }

        /// <summary>The gradient colours each vertex by its height over the whole mesh: bottom colour, halfway blend at the centre, top colour; at centre 0 all bottom; disabled it leaves the mesh.</summary>
        [Fact]
        public void TextGradientColoursVerticesFromBottomToTop()
        {
            var gradient = new GameObject("Title", typeof(Text)).AddComponent<UICustomTextGradient>();
            Color32 top = new Color32(255, 0, 0, 255), bottom = new Color32(0, 0, 255, 255);
            gradient.topColor = top;
            gradient.bottomColor = bottom;
            var vh = new VertexHelper();
            // The mesh spans heights 0 to 40, so the four vertices sit at 0.5, 1, 0 and 0.25 of
            // the height. They should come out as mid, top, bottom and halfway between bottom and
            // mid.
            foreach (var y in new[] { 20f, 40f, 0f, 10f })
            {
                vh.AddVert(Vert(y));
            }

            gradient.ModifyMesh(vh);
            var mid = Color32.Lerp(bottom, top, 0.5f);
            Assert.Equal(new[] { mid, top, bottom, Color32.Lerp(bottom, mid, 0.5f) }, Colours(vh));

            // With the centre at 0, even the vertex at height 40 gets the bottom colour.
            gradient.center = 0;
            gradient.ModifyMesh(vh);
            Assert.All(Colours(vh), c => Assert.Equal(bottom, c));

            // The mesh still holds the all-bottom colours from the last pass, so unchanged colours
            // show that a disabled gradient does not touch it.
            gradient.center = 0.5f;
            gradient.enabled = false;
            gradient.ModifyMesh(vh);
            Assert.All(Colours(vh), c => Assert.Equal(bottom, c));
        }

        /// <summary>A window pops its container in and fades its mask; Dismiss hides it and keeps it for showing again, Close destroys it; each After* action runs once per animation; without a mask the container's close destroys it.</summary>
        [Fact]
        public void WindowBaseShowsDismissesAndClosesWithItsActions()
        {
            // Scaled time is frozen, so the show and close animations can only finish if they run
            // on unscaled time.
            Time.timeScale = 0;
            var root = new GameObject("Dialog", typeof(Image));
            // Root stays inactive while its fields are wired, so the show starts only when it is
            // activated further down.
            root.SetActive(false);
            var mask = root.GetComponent<Image>();
            // Mask and container start clear and hidden, so the alpha of 0.8 and the active
            // container later on must come from the show.
            mask.color = new Color(0, 0, 0, 0);
            var dialog = root.AddComponent<CNBCommonDialogView>();
            var container = TestEnv.Child(root, "Container");
            container.SetActive(false);
            TestEnv.Set(dialog, "container", container.transform);
            var close = Bound<Button>(dialog, "close", root, "Close");
            int shown = 0, dismissed = 0, maskHidden = 0, closed = 0;
            dialog.AfterShowAnim += () => shown++;
            dialog.AfterDismissAnim += () => dismissed++;
            dialog.AfterMaskHideAnim += () => maskHidden++;
            dialog.AfterCloseAnim += () => closed++;

            root.SetActive(true);
            // After 0.15 s the pop is under way: the container is active, its scale lies between
            // 0.01 and 1.04, and AfterShowAnim has not fired yet.
            TestEnv.Run(0.15f);
            Assert.True(container.activeSelf);
            Assert.InRange(container.transform.localScale.x, 0.01f, 1.04f);
            Assert.Equal(0, shown);
            // At 0.45 s in all the pop is done: AfterShowAnim has fired once, the scale is exactly
            // 1 and the mask alpha is 0.8.
            TestEnv.Run(0.3f);
            Assert.Equal(1, shown);
            Assert.Equal(Vector3.one, container.transform.localScale);
            Assert.Equal(0.8f, mask.color.a, 3);

            // The close button only dismisses. Dismiss and mask-hide fire once, close does not,
            // and the root survives (Unity's == null is false for a live object).
            close.onClick.Invoke();
            TestEnv.Run(0.4f);
            Assert.Equal((1, 1, 0), (dismissed, maskHidden, closed));
            Assert.False(container.activeSelf);
            Assert.Equal(0f, mask.color.a, 3);
            Assert.False(root == null);

            // Turning the root off and on replays the show, and shown becomes 2, so a dismissed
            // window can be shown again.
            root.SetActive(false);
            root.SetActive(true);
            TestEnv.Run(0.4f);
            Assert.Equal(2, shown);
            Assert.True(container.activeSelf);
            // Close fires AfterDismissAnim again (dismissed goes to 2) and AfterCloseAnim, but not
            // AfterMaskHideAnim. Afterwards the root compares equal to null, so it was destroyed.
            dialog.Close();
            TestEnv.Run(0.4f);
            Assert.Equal((2, 1, 1), (dismissed, maskHidden, closed));
            Assert.True(root == null);

            // A bare CNBWindowBase with no mask image: after ShowContainer, Close alone destroys
            // its object.
            var plain = new GameObject("Plain").AddComponent<CNBWindowBase>();
            TestEnv.Set(plain, "container", TestEnv.Child(plain.gameObject, "Container").transform);
            plain.ShowContainer();
            TestEnv.Run(0.4f);
            plain.Close();
            TestEnv.Run(0.4f);
            Assert.True(plain == null);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>A shine as its prefab holds it: line, flash and the two line images, with the images starting clear.</summary>
        private static Transform Shine(Component anim, GameObject go)
        {
            // The shine's line transform goes in "line". Each image child is named after the field
            // it fills.
            var line = TestEnv.Child(go, "Line").transform;
            TestEnv.Set(anim, "line", line);
            foreach (var field in new[] { "flash", "line1", "line2" })
            {
                // The images start at alpha 0, so the later checks show each sweep returns them to
                // clear.
                Bound<Image>(anim, field, go, field).color = new Color(1, 1, 1, 0);
            }
            return line;
        }

        private static float Alpha(Component anim, string field) => TestEnv.Get<Image>(anim, field).color.a;

        /// <summary>The small animation components, each on the state it leaves: the shines sweep and bounce (their button, or themselves) and loop, the press wobble returns to scale 1, the dialog pops in and out, the paused particle follows real time, the FPS label counts frames, and backgrounds cover the canvas.</summary>
        [Fact]
        public void AnimationComponentsLeaveTheirStates()
        {
            Time.timeScale = 0;
            var button = new GameObject("Button");
            // The shine sits two levels below "Button" (Button/Holder/Flash), and the check below
            // expects Button itself to scale. The same nesting under PlainButton must leave that
            // object at scale 1.
            var flash = TestEnv.Child(TestEnv.Child(button, "Holder"), "Flash").AddComponent<CNBBtnFlashAnimation>();
            var flashLine = Shine(flash, flash.gameObject);
            var plainButton = new GameObject("PlainButton");
            var noScale = TestEnv.Child(TestEnv.Child(plainButton, "Holder"), "Flash").AddComponent<CNBBtnFlashNoScaleAnimation>();
            var noScaleLine = Shine(noScale, noScale.gameObject);
            var noAds = new GameObject("NoAds").AddComponent<CNBNoAdsFlashAnimation>();
            var noAdsLine = Shine(noAds, noAds.gameObject);
            // The Button is needed because the press check later turns its interactable off.
            var cube = new GameObject("Cube", typeof(Button)).AddComponent<CNBCubeBtnAnimation>();
            var popup = new GameObject("Popup", typeof(Image)).AddComponent<CNBWindowAnimation>();
            popup.GetComponent<Image>().color = new Color(0, 0, 0, 0);
            var popupBox = TestEnv.Child(popup.gameObject, "Container");
            popupBox.SetActive(false);
            TestEnv.Set(popup, "container", popupBox.transform);
            var popped = 0;
            popup.FinishStartAnim = () => popped++;
            // At timeScale 0, simulatedTime must still advance by about the 0.4 s run, so the
            // component steps the particle by real time.
            var particle = new GameObject("Sparks", typeof(ParticleSystem)).AddComponent<RealTimePartcle>().GetComponent<ParticleSystem>();
            var fps = new GameObject("FPS", typeof(Text)).AddComponent<FPSShow>();

            // At 0.4 s the bouncing shines hold their targets between 1.05 and 1.1, and NoAds'
            // line1 is still clear. The FPS label still reads 0.00 at this point.
            TestEnv.Run(0.4f);
            Assert.InRange(button.transform.localScale.x, 1.05f, 1.1f);
            Assert.Equal(Vector3.one, plainButton.transform.localScale);
            Assert.InRange(noAds.transform.localScale.x, 1.05f, 1.1f);
            Assert.Equal(0f, Alpha(noAds, "line1"), 3);
            Assert.InRange(particle.simulatedTime, 0.39f, 0.41f);
            Assert.True(particle.isPlaying);
            fps.SendMessage("OnGUI");
            Assert.Equal("FPS: 0.00", fps.GetComponent<Text>().text);

            // A press with no event data shrinks the cube to 0.9. By 0.8 s in all the button
            // shines have swept their line to x 180, the NoAds one to x 110, cleared their images
            // and returned their targets to scale 1.
            cube.OnPointerDown(null);
            TestEnv.Run(0.4f);
            Assert.Equal(0.9f, cube.transform.localScale.x, 3);
            Assert.Equal(180f, flashLine.localPosition.x, 3);
            Assert.Equal(180f, noScaleLine.localPosition.x, 3);
            Assert.Equal(110f, noAdsLine.localPosition.x, 3);
            foreach (var anim in new Component[] { flash, noScale, noAds })
            {
                Assert.Equal((0f, 0f, 0f), (Alpha(anim, "flash"), Alpha(anim, "line1"), Alpha(anim, "line2")));
            }
            Assert.Equal(Vector3.one, button.transform.localScale);
            Assert.Equal(Vector3.one, noAds.transform.localScale);
            Assert.Equal(1, popped);
            Assert.Equal(Vector3.one, popupBox.transform.localScale);
            Assert.Equal(0.7f, popup.GetComponent<Image>().color.a, 3);
            fps.SendMessage("OnGUI");
            // Substring(5) drops the "FPS: " prefix. The value is parsed with the invariant
            // culture because the label writes a dot.
            Assert.InRange(float.Parse(fps.GetComponent<Text>().text.Substring(5), System.Globalization.CultureInfo.InvariantCulture), 58f, 63f);

            // Releasing the press returns the cube to scale 1. The quit callback runs once after
            // the popup's close animation has hidden the container and cleared the mask.
            cube.OnPointerUp(null);
            var quit = 0;
            popup.QuitWindowAni(() => quit++);
            TestEnv.Run(0.5f);
            Assert.Equal(Vector3.one, cube.transform.localScale);
            Assert.Equal(1, quit);
            Assert.False(popupBox.activeSelf);
            Assert.Equal(0f, popup.GetComponent<Image>().color.a, 3);
            // On a popup already closed, the callback runs at once, with no frames run, so quit is
            // 2 right away.
            popup.QuitWindowAni(() => quit++);
            Assert.Equal(2, quit);
            // While its button is not interactable, a press leaves the cube at scale 1.
            cube.GetComponent<Button>().interactable = false;
            cube.OnPointerDown(null);
            TestEnv.Run(0.2f);
            Assert.Equal(Vector3.one, cube.transform.localScale);

            // After 1.45 s more, both button shines are mid-sweep again, so they loop. After
            // StopFlashAnimation the flash object is hidden and its line does not move.
            TestEnv.Run(1.45f);
            Assert.InRange(flashLine.localPosition.x, 1f, 179f);
            Assert.InRange(noScaleLine.localPosition.x, 1f, 179f);
            flash.StopFlashAnimation();
            var stopped = flashLine.localPosition.x;
            TestEnv.Run(0.5f);
            Assert.False(flash.gameObject.activeSelf);
            Assert.Equal(stopped, flashLine.localPosition.x);

            // With time running normally, simulatedTime does not move over 0.2 s. The component
            // steps the particle only while the game is paused.
            Time.timeScale = 1;
            var simulated = particle.simulatedTime;
            TestEnv.Run(0.2f);
            Assert.Equal(simulated, particle.simulatedTime);
            Assert.Empty(EngineLoop.Errors);
        }

        /// <summary>CNBBGSizeReset and the loading view scale the 1080x1920 background to cover the canvas: matched on height for a taller canvas, on width for a wider one.</summary>
        [Fact]
        public void BackgroundsCoverTheCanvas()
        {
            // A tall 1080x2400 canvas scales the 1080x1920 background by height: 2400/1920 = 1.25,
            // so the width becomes 1350. A wide 1200x1920 canvas scales it by width: 1200/1080 ≈
            // 1.111, so the height becomes about 2133.33.
            var tall = new GameObject("Canvas", typeof(RectTransform)).GetComponent<RectTransform>();
            tall.sizeDelta = new Vector2(1080f, 2400f);
            var wide = new GameObject("WideCanvas", typeof(RectTransform)).GetComponent<RectTransform>();
            wide.sizeDelta = new Vector2(1200f, 1920f);
            var resets = new[] { tall, wide }.Select(canvas =>
            {
                var reset = new GameObject("BG").AddComponent<CNBBGSizeReset>();
                reset._canvas = canvas;
                reset.background = TestEnv.Child(canvas.gameObject, "Image", typeof(RectTransform)).GetComponent<RectTransform>();
                return reset;
            }).ToArray();

            // The loading view is built inactive with its children and no-network window, then
            // activated. A single 0.02 s tick is enough for it to size its background like the
            // tall canvas.
            var loading = new GameObject("CNBLoadingView", typeof(RectTransform));
            loading.SetActive(false);
            loading.GetComponent<RectTransform>().sizeDelta = new Vector2(1080f, 2400f);
            var loadingBg = TestEnv.Child(loading, "Loading", typeof(RectTransform)).GetComponent<RectTransform>();
            TestEnv.Child(loading, "Process", typeof(RectTransform));
            loading.AddComponent<CNBLoadingView>().noNetworkView = TestEnv.Child(loading, "NoNetworkView").AddComponent<CNBWindowBase>();
            loading.SetActive(true);
            EngineLoop.Tick(0.02f);

            Assert.Equal(new Vector2(1350f, 2400f), resets[0].background.sizeDelta);
            Assert.Equal(1200f, resets[1].background.sizeDelta.x, 3);
            Assert.Equal(2133.333f, resets[1].background.sizeDelta.y, 2);
            Assert.Equal(new Vector2(1350f, 2400f), loadingBg.sizeDelta);
            Assert.Empty(EngineLoop.Errors);
        }
    }
}
