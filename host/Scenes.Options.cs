/*
 * Lays out the options window, its localisation and the loading window. This covers checkbox and
 * language settings, the account buttons, one button per option toggle and info page, a
 * LocalizationAtlasHelper under the scene root, and the font prefab that helper retargets. The
 * loading window and the menu music come from whichever of AppMenu or AppGameGui sits on the root.
 */
using System.Linq;
using Management;
using UnityEngine;
using UserInterface;

namespace Host
{
    public static partial class Scenes
    {
        static partial void SetOptions(OptionsHelper options)
        {
            options.CheckboxOn = "checkbox_on";
            options.CheckboxOff = "checkbox_off";
            options.LanguageMenu.items.AddRange(new[] { "English", "Japanese", "Korean" });
            options.LanguageMenu.gameObject.AddComponent<LanguageSelection>();
            // The options list (hidden while an option's info shows) holds its toggles, info buttons and account buttons;
            // each Google button is greyed out during the automatic sign-in.
            Under(options.GoogleSignIn, options.GoogleSignInLabel, options.GoogleSignInButton);
            Under(options.GoogleSignOut, options.GoogleSignOutButton);
            Under(options.FacebookPublishing, options.FacebookPublishingAllow.transform, options.FacebookPublishingDisallow.transform);
            Under(options.OptionsHolder, options.LanguageMenu.transform, options.GoogleSignIn.transform, options.GoogleSignOut.transform,
                options.Facebook.transform, options.FacebookPublishing.transform);
            // Each toggle name becomes a sprite in the options list that is named after, and
            // sends, the same handler. For example, Tilt gives OptionTilt, and with BtnInfo1 to
            // BtnInfo4 this makes 18 buttons.
            var toggles = "Notifications Vibrations HighQuality HighEnvQuality InvertLayout AccelInvert AccelPress RealisticMode Tilt MuteMusic MuteSound Reflections0 Reflections1 Reflections2";
            foreach (var handler in toggles.Split(' ').Select(t => "Option" + t).Concat(new[] { "BtnInfo1", "BtnInfo2", "BtnInfo3", "BtnInfo4" }))
                Message(Widget<UISprite>(options.OptionsHolder, handler).gameObject, options, handler);
            // Allow and Disallow both send BtnFacebookPublishing, so a tap on that handler goes
            // through when either button is clickable.
            Messages(options, (Widget<UISprite>(options.InfoHolder, "InfoBack").gameObject, "BtnInfoBack"), (options.GoogleSignInButton.gameObject, "BtnGoogleSignIn"),
                (options.GoogleSignOutButton.gameObject, "BtnGoogleSignOut"), (options.Facebook, "BtnFacebookDisconnect"),
                (options.FacebookPublishingAllow, "BtnFacebookPublishing"), (options.FacebookPublishingDisallow, "BtnFacebookPublishing"));

            var atlases = new GameObject("LocalizationAtlases").AddComponent<LocalizationAtlasHelper>();
            atlases.transform.parent = options.transform.root;
            Engine.FillReferences(atlases);
            atlases.Japanese = "Japanese";
            atlases.Korean = "Korean";
            RegisterFontReferences();
            Under(options.Facebook, new GameObject("FacebookLabel").AddComponent<UILabel>());
            options.Facebook.GetComponentInChildren<UILabel>().text = "Disconnect Facebook";
            // Runs after the moves above, so whatever is still directly under the window, such as
            // the options holder, goes into the panel.
            InPanel(options);

            var root = options.transform.root;
            var menu = root.GetComponent<AppMenu>();
            var gui = root.GetComponent<AppGameGui>();
            // AppMenu's loading window is used when the root carries an AppMenu, otherwise
            // AppGameGui's. With neither, gui is null and this line throws.
            var loading = menu != null ? menu.LoadingWindow : gui.LoadingWindow;
            // The loading panel starts inactive, so its label is not active until the panel is
            // turned on.
            loading.Panel.SetActive(false);
            Under(loading.Panel, loading.Background, loading.BackgroundGlow, loading.Label);
            loading.GlowOffset = new Vector3(0, -4, 0);
            if (menu != null)
            {
                menu.MenuMusic.clip = new AudioClip("menu_music");
            }
        }

        /// <summary>The art prefab whose fonts LocalizationAtlasHelper retargets: blank fonts under the names it finds.</summary>
        private static void RegisterFontReferences()
        {
            // Nothing is built when Resources.Load already finds a FontReferences prefab.
            if (Resources.Load<GameObject>("FontReferences") != null)
            {
                return;
            }

            // Five blank UIFont children sit under one root, which is registered under the
            // FontReferences name.
            var fonts = new GameObject("FontReferences");
            foreach (var name in new[] { "Text_Small", "Text_Medium", "Headers_Small", "Headers_Medium", "Headers_Large" })
            {
                new GameObject(name).AddComponent<UIFont>().transform.parent = fonts.transform;
            }

            Engine.RegisterPrefab("FontReferences", fonts);
        }
    }
}
