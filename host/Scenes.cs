/*
 * Builds the menu and game scenes in code and opens the menu. Start registers one builder per
 * scene name, loads the menu scene and then calls Engine.Wait(1). Each builder first calls
 * BuildRunner. BuildRunner creates the shared AppRunner object, with its config read from text
 * resources, its profile manager and its ad wrappers, only when none exists yet. The builder then
 * creates the scene's root GUI object and hands it to the Set methods that apply per-window
 * values. SetMenu serves both scenes and must run before the other setters.
 */
using System.Linq;
using Management;
using Management.Advertisement;
using Profiles;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// The two scenes as the scene files would hold them: the objects, their components and the
    /// inspector values. Unset references are filled the way a scene fills them.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>Registers the scenes with the engine stand-in and loads the menu scene.</summary>
        public static void Start()
        {
            // Both builders are registered before LoadLevel, so the menu scene's name already has
            // a builder when the load asks for it.
            Engine.RegisterScene(AppRunner.MenuSceneName, BuildMenu);
            Engine.RegisterScene(AppRunner.GameSceneName, BuildGame);
            Application.LoadLevel(AppRunner.MenuSceneName);
            Engine.Wait(1);
        }

        /// <summary>
        /// AppRunner's object also holds AppConfig, ProfileManager and AppAdvertisement with its wrappers;
        /// AppRunner keeps it across scenes, so it is created once.
        /// </summary>
        private static void BuildRunner()
        {
            // BuildMenu and BuildGame both call this, so the second scene finds the runner kept
            // from the first and returns here; without the guard each scene load would add another
            // AppRunner, config and set of ad wrappers.
            if (Object.FindObjectOfType(typeof(AppRunner)) != null)
            {
                return;
            }

            var runner = new GameObject("AppRunner");
            var config = runner.AddComponent<AppConfig>();
            config.Stages = Load<ConfigStage[]>("stages");
            config.Cars = Load<ConfigCar[]>("cars");
            config.Customization = Load<ConfigCustomization>("customization");
            config.Achievements = Load<System.Collections.Generic.List<ConfigAchievements>>("achievements");
            config.DifficultyNormalSeconds = 60;
            config.DifficultyHardStars = 100;
            config.DifficultyHardExperience = 1000;
            runner.AddComponent<AppRunner>();
            Engine.FillReferences(runner.AddComponent<ProfileManager>());

            var ads = runner.AddComponent<AppAdvertisement>();
            // Pairs each wrapper component type with the network value it reports; the loop below
            // creates one child object per entry, eight in all, in this order.
            var networks = new (System.Type Type, AppAdvertisement.AdNetworkType Network)[]
            {
                (typeof(AdMobWrapper), AppAdvertisement.AdNetworkType.AdMob), (typeof(UnityAdsWrapper), AppAdvertisement.AdNetworkType.UnityAds),
                (typeof(VungleWrapper), AppAdvertisement.AdNetworkType.Vungle), (typeof(AdColonyWrapper), AppAdvertisement.AdNetworkType.AdColony),
                (typeof(HeyZapWrapper), AppAdvertisement.AdNetworkType.HeyZap), (typeof(SponsorPayWrapper), AppAdvertisement.AdNetworkType.SponsorPay),
                (typeof(AdBuddizWrapper), AppAdvertisement.AdNetworkType.AdBuddiz), (typeof(TappxWrapper), AppAdvertisement.AdNetworkType.Tappx)
            };
            foreach (var network in networks)
            {
                // AddComponent(Type) returns a plain Component, so every listed type must derive
                // from AdvertisementWrapper or the cast throws; the child object takes the type's
                // name, e.g. "AdMobWrapper".
                var wrapper = (AdvertisementWrapper)new GameObject(network.Type.Name).AddComponent(network.Type);
                // Parenting under the runner gives the wrappers the runner's lifetime, so they
                // last across scenes with it.
                wrapper.transform.parent = runner.transform;
                wrapper.AdNetwork = network.Network;
                Engine.FillReferences(wrapper);
                // ads.Wrappers ends up in the same order as the table.
                ads.Wrappers.Add(wrapper);
            }

            // Runs only after the loop, so the ad component already holds all eight wrappers.
            SetAds(ads);
        }

        private static void BuildMenu()
        {
            // The runner comes first so the menu's windows can reach the managers on it.
            BuildRunner();
            var menu = new GameObject("AppMenu").AddComponent<AppMenu>();
            // SetMenu fills the menu's references and builds its windows, so it must run before
            // the setters that use them.
            SetMenu(menu);
            SetMainMenu(menu);
            SetGarage(menu);
            SetSideWindows(menu);
        }

        private static void BuildGame()
        {
            BuildRunner();
            var gui = new GameObject("AppGameGui").AddComponent<AppGameGui>();
            SetMenu(gui);
            SetGameGui(gui);
            // gui.GameGui is read only after SetMenu has filled the GUI's references.
            SetFinish(gui.GameGui.WindowFinish);
            Engine.FillReferences(new GameObject("GameManager").AddComponent<Stages.GameManager>());
        }

        /// <summary>The inspector values a menu's scene gives it.</summary>
        private static void SetMenu(AppBaseMenu menu)
        {
            // Without this, GuiRoot, which is read on the next line, would still be unset.
            Engine.FillReferences(menu);
            menu.GuiRoot.AddComponent<UIRoot>();
            menu.PixelPerfectWidth = 1280;
            menu.SoundClick = new AudioClip { name = "click" };
            menu.SoundError = new AudioClip { name = "error" };
            menu.SoundBack = new AudioClip { name = "back" };
            // Passing true includes inactive children, so windows hidden at start are found too.
            // Each First() below throws when no helper of that type exists, so both menu kinds
            // must contain all six helper types.
            var windows = menu.GetComponentsInChildren<UserInterface.UserInterfaceHelper>(true);
            SetToolbar(windows.OfType<UserInterface.ToolbarHelper>().First());
            SetLevelPicker(windows.OfType<UserInterface.LevelPickerHelper>().First());
            SetOptions(windows.OfType<UserInterface.OptionsHelper>().First());
            SetLevelUp(windows.OfType<UserInterface.LevelUpHelper>().First());
            SetMechanic(windows.OfType<UserInterface.MechanicHelper>().First());
            SetFreeOffers(windows.OfType<UserInterface.StoreFreeOffersHelper>().First());
        }

        // The inspector values of each part, in Scenes.<part>.cs; a part with none leaves its method out.
        static partial void SetMainMenu(AppMenu menu);
        static partial void SetGarage(AppMenu menu);
        static partial void SetSideWindows(AppMenu menu);
        static partial void SetGameGui(AppGameGui gui);
        static partial void SetFinish(UserInterface.GameGuiFinishHelper finish);
        static partial void SetAds(AppAdvertisement ads);
        static partial void SetToolbar(UserInterface.ToolbarHelper toolbar);
        static partial void SetLevelPicker(UserInterface.LevelPickerHelper picker);
        static partial void SetOptions(UserInterface.OptionsHelper options);
        static partial void SetLevelUp(UserInterface.LevelUpHelper levelUp);
        static partial void SetMechanic(UserInterface.MechanicHelper mechanic);
        static partial void SetFreeOffers(UserInterface.StoreFreeOffersHelper offers);

        private static T Load<T>(string name)
        {
            // Reads the named TextAsset from Resources and deserializes its text without
            // encryption; if the resource is absent, the cast gives null and reading .text throws.
            return Utils.Serializer.LoadFromText<T>(((TextAsset)Resources.Load(name, typeof(TextAsset))).text, Utils.Serializer.EncryptionType.None);
        }
    }
}
