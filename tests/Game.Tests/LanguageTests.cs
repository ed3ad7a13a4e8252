/*
 * Drives the game through text commands and checks three things. Picking a language in the
 * settings sets Localization's current language and points each NGUI font's replacement at the
 * matching atlas set. The choice survives a restart. A car wheel spins by the distance it moves
 * and steers on every axis. Fonts are read through the FontReferences prefab and compared by
 * reference with the atlases from the scene's LocalizationAtlasHelper.
 */
using System;
using Base;
using Cars;
using Management;
using UnityEngine;
using UserInterface;
using Xunit;

namespace Game.Tests
{
    public class LanguageTests : GameTest
    {
        /// <summary>
        /// Looked up in the scene on every read, so after a restart it returns the helper of the
        /// newly started scene.
        /// </summary>
        private static LocalizationAtlasHelper Atlases => (LocalizationAtlasHelper)UnityEngine.Object.FindObjectOfType(typeof(LocalizationAtlasHelper));

        /// <summary>
        /// Returns the named child's UIFont replacement; callers use Assert.Same, so it must be the
        /// very atlas font object, not an equal one.
        /// </summary>
        private static UIFont Font(string name) =>
            Resources.Load<GameObject>("FontReferences").transform.FindChild(name).GetComponent<UIFont>().replacement;

        [Fact]
        public void PickedLanguageIsSavedSwitchedAndAppliedOnTheNextStart()
        {
            Start();
            Do("tap MainMenu BottomButtonClick Settings");
            Do("tap LanguageMenu OnItemClick Japanese");
            Assert.Equal("Japanese", Localization.instance.currentLanguage);
            Assert.Same(Atlases.JapaneseAtlases.TextSmall, Font("Text_Small"));
            Do("back");

            // A restart with nothing changed in between, so the Japanese language and fonts here
            // can only come from what the first run saved.
            Start();
            Assert.Equal("Japanese", Localization.instance.currentLanguage);
            Assert.Same(Atlases.JapaneseAtlases.HeadersLarge, Font("Headers_Large"));
            // The settings screen title is now drawn in Japanese.
            Assert.Contains("Options: 設定", Do("tap MainMenu BottomButtonClick Settings"));
        }

        [Fact]
        public void DefaultLanguageIsEnglishAndFontsFollowTheLanguageName()
        {
            Start();
            Assert.Equal("English", Localization.instance.currentLanguage);
            Assert.Same(Atlases.DefaultAtlases.TextMedium, Font("Text_Medium"));
            Do("tap MainMenu BottomButtonClick Settings");
            Do("tap LanguageMenu OnItemClick Korean");
            Assert.Same(Atlases.KoreanAtlases.TextMedium, Font("Text_Medium"));
            // Picking English gives DefaultAtlases, so English has no atlas set of its own.
            Do("tap LanguageMenu OnItemClick English");
            Assert.Same(Atlases.DefaultAtlases.HeadersSmall, Font("Headers_Small"));
        }

        [Fact]
        public void WheelSpinsByTheDistanceMovedAndSteersOnEachAxis()
        {
            // Covers every Axis value; `(int)axis % 3` selects the x, y or z component, and values
            // from inverted_x on are the inverted ones.
            foreach (Axis axis in Enum.GetValues(typeof(Axis)))
            {
                var wheel = new GameObject(axis.ToString()).AddComponent<CarWheel>();
                wheel.InitializeWheel(axis, axis, 0.5f);
                // The expected 10 degrees matches an arc of 0.0873 over radius 0.5: 0.1746 rad is
                // about 10°.
                wheel.transform.position = new Vector3(0, 0, 0.0873f);
                wheel.UpdateWheelRotation(1f);
                wheel.UpdateWheelRotation(1f);
                var inverted = axis >= Axis.inverted_x;
                // Inverted axes turn the other way: 360 − 10 = 350. The last argument compares to
                // one decimal place.
                Assert.Equal(inverted ? 350f : 10f, Component(wheel.Rotation.eulerAngles, (int)axis % 3), 1);
                wheel.UpdateWheelTurning(30f);
                // A 30 degree steer reads 30, or 360 − 30 = 330 on an inverted axis.
                Assert.Equal(inverted ? 330f : 30f, Component(wheel.Rotation.eulerAngles, (int)axis % 3), 1);
            }
        }

        /// <summary>
        /// Index 0 gives x and 1 gives y; every other index gives z.
        /// </summary>
        private static float Component(Vector3 v, int index) => index == 0 ? v.x : index == 1 ? v.y : v.z;
    }
}
