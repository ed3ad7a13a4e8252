/*
 * Checks the settings screen in the menu and in the pause menu. Toggles are saved and read back
 * after a restart. The two acceleration options exclude each other, and car quality follows the
 * reflection level. Info pages open and close, in-game changes apply to the running game at once,
 * and the Facebook panels follow login, publishing permission and logout. Options resolves to
 * whichever scene is loaded; Tap calls handlers by name in order; On reads a checkbox from its
 * sprite name.
 */
using Management;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests
{
    public class OptionsTests : GameTest
    {
        /// <summary>
        /// Menu is null in the game scene, so the in-game options are used there.
        /// </summary>
        private static OptionsHelper Options => Menu != null ? Menu.Options : Gui.Options;

        private static void Tap(params string[] handlers)
        {
            foreach (var handler in handlers)
            {
                // The null argument means the handler gets no item; unlike Do, no screen text is
                // returned.
                Host.Program.Tap("Options", handler, null);
            }
        }

        private static bool On(UISprite box) => box.spriteName == Options.CheckboxOn;

        [Fact]
        public void MenuOptionsAreSavedAndReadBackOnTheNextStart()
        {
            Start();
            Assert.Contains("Options: Settings", Do("tap MainMenu BottomButtonClick Settings"));
            // Each handler is tapped once, so each flips from its default; OptionReflections2
            // selects reflection level 2.
            Tap("OptionNotifications", "OptionVibrations", "OptionHighEnvQuality", "OptionInvertLayout", "OptionRealisticMode",
                "OptionTilt", "OptionMuteMusic", "OptionMuteSound", "OptionReflections2");
            Options.LayoutAlpha.value = 0.5f;
            Do("back");
            // Music stops at once because OptionMuteMusic was tapped.
            Assert.False(Menu.MenuMusic.isPlaying);

            Start();
            // After the restart the sound volume is 0 because the saved MuteSound is applied.
            Assert.Equal(0f, NGUITools.soundVolume);
            Assert.False(Menu.MenuMusic.isPlaying);
            Do("tap MainMenu BottomButtonClick Settings");
            // The first three read off after their tap, so they default to on. Reflections0 is off
            // because level 2 was chosen.
            Assert.False(On(Options.Notifications) || On(Options.Vibrations) || On(Options.HighQualityEnv) || On(Options.Reflections0));
            // HighQualityCars was never tapped but is on, because it follows Reflections2.
            Assert.True(On(Options.InvertLayout) && On(Options.RealisticMode) && On(Options.TiltSteering) && On(Options.MuteMusic) &&
                        On(Options.MuteSound) && On(Options.Reflections2) && On(Options.HighQualityCars));
            Assert.Equal(0.5f, Options.LayoutAlpha.value);
        }

        [Fact]
        public void AccelerationInvertAndOnPressExcludeEachOther()
        {
            Start();
            Do("tap MainMenu BottomButtonClick Settings");
            // Turning one acceleration option on clears the other. Tapping Press a second time
            // turns it off, leaving both off in the profile.
            Tap("OptionAccelInvert");
            Assert.True(On(Options.AccelInvert) && !On(Options.AccelPress));
            Tap("OptionAccelPress");
            Assert.True(On(Options.AccelPress) && !On(Options.AccelInvert));
            Tap("OptionAccelPress");
            Assert.False(Managers.Profiles.Options.Controls.AccelerationOnPress || Managers.Profiles.Options.Controls.AccelerationInvert);
        }

        [Fact]
        public void CarQualityFollowsReflections()
        {
            Start();
            // CarInfo below refers to the chosen Listek.
            ChooseCar(AppRunner.CarType.Listek);
            Do("back");
            Do("tap MainMenu BottomButtonClick Settings");
            Tap("OptionReflections1", "OptionHighQuality");
            // After Reflections1 and then HighQuality, the screen shows Reflections0 on and car
            // quality off, and the car's parts are low quality.
            Assert.True(On(Options.Reflections0) && !On(Options.HighQualityCars));
            Assert.False(AppRunner.CarInfo.Parts.HighQuality);
            Tap("OptionReflections2");
            // Reflections2 turns high car quality on, both on screen and on the car.
            Assert.True(On(Options.Reflections2) && On(Options.HighQualityCars));
            Assert.True(AppRunner.CarInfo.Parts.HighQuality);
        }

        [Fact]
        public void InfoPagesShowTheirTitleAndBackReturnsToTheList()
        {
            Start();
            Do("tap MainMenu BottomButtonClick Settings");
            // The page title appears on the screen, with the double space.
            Assert.Contains("Options: Inverted  acceleration", Do("tap Options BtnInfo2"));
            Assert.True(Options.Info2_On.activeSelf && Options.InfoOnOffLabels.activeSelf && !Options.OptionsHolder.activeSelf);
            Do("tap Options BtnInfoBack");
            Do("tap Options BtnInfo4");
            // Opening another page hides the previous page and the on/off labels.
            Assert.True(Options.Info4.activeSelf && !Options.Info2_On.activeSelf && !Options.InfoOnOffLabels.activeSelf);
            Assert.Contains("Options: Settings", Do("tap Options BtnInfoBack"));
            Assert.True(Options.OptionsHolder.activeSelf && !Options.InfoHolder.activeSelf);
        }

        [Fact]
        public void GameOptionsFromPauseApplyToTheRun()
        {
            Start();
            Do("tap MainMenu BottomButtonClick GameTutorial");
            Do("tap Tutorial BtnStart");
            Do("pause");
            Assert.Contains("Options: Settings", Do("tap Pause BtnSettings"));
            // During a run the taps take effect at once. High environment quality goes off, the
            // inverted layout moves steering right and pedals left, tilt hides the steering
            // buttons, and sound is muted.
            Tap("OptionHighEnvQuality", "OptionInvertLayout", "OptionTilt", "OptionMuteSound");
            Assert.False(Gui.GameManager.EnvironmentHighQuality);
            Assert.True(Gui.Controls.Steering.localPosition.x > 0 && Gui.Controls.Pedals.localPosition.x < 0);
            Assert.False(Gui.Controls.SteeringButtons.activeSelf);
            Assert.Equal(0f, NGUITools.soundVolume);
            // Back from the settings returns to the pause screen.
            Assert.StartsWith("[Game] GamePause", Do("back"));
            // options.pref already holds the inverted layout after leaving the settings.
            Assert.True(Utils.Serializer.Load<Profiles.ProfileOptions>(Folder + "options.pref", Utils.Serializer.EncryptionType.Byte).Graphics.InvertLayout);
        }

        [Fact]
        public void FacebookPanelsFollowLoginAndLogout()
        {
            Start();
            Assert.DoesNotContain("Disconnect Facebook", Do("tap MainMenu BottomButtonClick Settings"));
            Assert.False(Options.FacebookPublishing.activeSelf);
            Do("back");
            Do("tap MainMenu BottomButtonClick Facebook");
            // After the Facebook login a rating prompt appears, and it is put off for later.
            Do("tap Facebook BtnFacebook");
            Do("tap Rating BtnRateLater");
            Do("back");
            Assert.Contains("Options: Settings | Disconnect Facebook", Do("tap MainMenu BottomButtonClick Settings"));
            Assert.True(Options.FacebookPublishing.activeSelf && Options.FacebookPublishingAllow.activeSelf && !Options.FacebookPublishingDisallow.activeSelf);
            Do("tap Options BtnFacebookDisconnect");
            Do("back");
            Assert.DoesNotContain("Disconnect Facebook", Do("tap MainMenu BottomButtonClick Settings"));
            Assert.False(Options.FacebookPublishing.activeSelf);
        }

        [Fact]
        public void FacebookPublishingAndDisconnect()
        {
            Start();
            AppFacebooks.Login(null);
            Do("tap MainMenu BottomButtonClick Settings");
            FB.PublishGranted = false;
            // Without the publish permission the request is refused: StoryState stays −1 and Allow
            // remains shown.
            Do("tap Options BtnFacebookPublishing FacebookPublishingAllow");
            Assert.Equal(-1, AppFacebooks.StoryState);
            Assert.True(Options.FacebookPublishingAllow.activeSelf && !Options.FacebookPublishingDisallow.activeSelf);
            FB.PublishGranted = true;
            FB.AnswerLater = true;
            // With the answer deferred, neither button shows while the dialog is open.
            Do("tap Options BtnFacebookPublishing FacebookPublishingAllow");
            Assert.False(Options.FacebookPublishingAllow.activeSelf || Options.FacebookPublishingDisallow.activeSelf);
            // Answering completes the grant: StoryState becomes 1 and Disallow is shown.
            FB.AnswerDialog();
            Assert.Equal(1, AppFacebooks.StoryState);
            Assert.True(Options.FacebookPublishingDisallow.activeSelf && !Options.FacebookPublishingAllow.activeSelf);
            Do("tap Options BtnFacebookPublishing FacebookPublishingDisallow");
            Assert.Equal(-1, AppFacebooks.StoryState);
            // Disconnecting logs out and hides both Facebook panels.
            Do("tap Options BtnFacebookDisconnect");
            Assert.False(AppFacebooks.LoggedIn);
            Assert.False(Options.Facebook.activeSelf || Options.FacebookPublishing.activeSelf);
        }
    }
}
