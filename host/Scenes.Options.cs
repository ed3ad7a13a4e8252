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
            Under(options.GoogleSignIn, options.GoogleSignInLabel);

            var atlases = new GameObject("LocalizationAtlases").AddComponent<LocalizationAtlasHelper>();
            atlases.transform.parent = options.transform.root;
            Engine.FillReferences(atlases);
            atlases.Japanese = "Japanese";
            atlases.Korean = "Korean";
            RegisterFontReferences();
            Under(options.Facebook, new GameObject("FacebookLabel").AddComponent<UILabel>());
            options.Facebook.GetComponentInChildren<UILabel>().text = "Disconnect Facebook";
            InPanel(options);

            var root = options.transform.root;
            var menu = root.GetComponent<AppMenu>();
            var gui = root.GetComponent<AppGameGui>();
            var loading = menu != null ? menu.LoadingWindow : gui.LoadingWindow;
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
            if (Resources.Load<GameObject>("FontReferences") != null)
            {
                return;
            }

            var fonts = new GameObject("FontReferences");
            foreach (var name in new[] { "Text_Small", "Text_Medium", "Headers_Small", "Headers_Medium", "Headers_Large" })
            {
                new GameObject(name).AddComponent<UIFont>().transform.parent = fonts.transform;
            }

            Engine.RegisterPrefab("FontReferences", fonts);
        }
    }
}
