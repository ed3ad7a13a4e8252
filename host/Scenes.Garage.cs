/*
 * Sets up the garage, the car, stage, game mode and level pickers, and one buildable scene per
 * configured car. The garage step reads the AppConfig found among the loaded objects and fills its
 * license plate, rim materials and cubemap. It also gives the garage a slide-in tween and
 * per-language offers, and points its menu's BottomButtons at the garage with the scene each one
 * opens. Widget makes the named child objects used as buttons, and SetTile makes a picker's tile
 * prefab send TileSelect to the picker.
 */
using Management;
using UnityEngine;
using UserInterface;

namespace Host
{
    public static partial class Scenes
    {
        static partial void SetGarage(AppMenu menu)
        {
            var garage = menu.Garage;
            // The cast result is used without a null check, so an AppConfig must be among the
            // loaded objects.
            var config = (AppConfig)Object.FindObjectOfType(typeof(AppConfig));
            config.Customization.DefaultLicensePlate = new Texture2D(2, 2) { name = "DefaultPlate" };
            foreach (var rims in config.Customization.RimMaterials)
            {
                rims.RimMaterial = new Material { name = "Rims" + rims.RimColor };
            }

            garage.GarageCubemap = new Cubemap { name = "Garage" };
            // The tween slides the panel in from 150 units below its place over a quarter second.
            // It starts disabled, so it does not run on its own.
            var slide = garage.InterfaceObject.AddComponent<TweenPosition>();
            slide.from = new Vector3(0, -150, 0);
            slide.duration = 0.25f;
            slide.enabled = false;
            garage.ShowTween = slide;
            foreach (var language in new[] { "English", "Polski" })
            {
                var image = new GameObject("Offer" + language);
                image.transform.SetParent(garage.InterfaceObject.transform, false);
                garage.SpecialOffersLang.Add(new CarSpecialOffer { LanguageCode = language, Image = image });
            }

            // Upgrades and Customization both open CarUpgrades. A BottomButtonClick CarUpgrades
            // tap on the garage therefore finds two buttons and goes through when either one is
            // Clickable.
            var buttons = new[]
            {
                (garage.Menu.BtnCars, UserInterfaceHelper.SceneType.CarPicker), (garage.Menu.BtnUpgrades, UserInterfaceHelper.SceneType.CarUpgrades),
                (garage.Menu.BtnCustomization, UserInterfaceHelper.SceneType.CarUpgrades), (garage.Menu.BtnMechanic, UserInterfaceHelper.SceneType.CarMechanic),
                (garage.Menu.BtnDrive, UserInterfaceHelper.SceneType.GameModePicker)
            };
            foreach (var (button, scene) in buttons)
            {
                button.Target = garage.gameObject;
                button.Scene = scene;
            }

            // The garage's widgets and nested windows sit in its panel, its 3D model beside it; the unlock window
            // takes the unlock panel's place, so it sits beside that panel.
            foreach (var window in new UserInterfaceHelper[] { garage, garage.Statistics, garage.UnlockCarPanel, garage.UnlockCarPanel.UnlockWindow, garage.GarageMechanicReminder })
                InPanel(window);
            // These two moves must come after the InPanel loop, which pulls every direct child
            // except the panel object into the panel. Run earlier, InPanel would move the model
            // and the unlock window back into the panels.
            Under(garage.gameObject, garage.GarageModel.transform);
            Under(garage.UnlockCarPanel.gameObject, garage.UnlockCarPanel.UnlockWindow);
            // Two new sprites inside the reminder's panel are named after their handlers and send
            // those handlers to the garage, not to the reminder.
            foreach (var handler in new[] { "BtnRefuelRepairOk", "BtnRefuelRepairCancel" })
                Message(Widget<UISprite>(garage.GarageMechanicReminder.InterfaceObject, handler).gameObject, garage, handler);

            SetTile<CarTile>(menu.CarPicker, menu.CarPicker.PrefabTile);
            SetTile<StageTile>(menu.StagePicker, menu.StagePicker.PrefabTile);

            var modes = menu.GameModePicker;
            modes.DisabledColor = new Color(0.4f, 0.4f, 0.4f);
            // Each mode's DefaultPosition x is -320 plus 320 per step of the mode's enum value.
            // For example, values 0, 1 and 2 would give -320, 0 and 320.
            foreach (var type in new[] { AppRunner.GameModeType.TimeAttack, AppRunner.GameModeType.FreeRide, AppRunner.GameModeType.LostInAction })
            {
                var parent = new GameObject(type.ToString());
                parent.transform.SetParent(modes.InterfaceObject.transform, false);
                modes.GameModes.Add(new StagePickerGameMode
                {
                    Type = type, Parent = parent, DefaultPosition = new Vector3(-320 + 320 * (int)type, 0, 0), EnabledColor = Color.white,
                    Background = Widget<UISprite>(parent, "Background"), Glow = Widget<UISprite>(parent, "Glow").gameObject,
                    RequiresLevel = Widget<UILabel>(parent, "RequiresLevel")
                });
            }

            // One scene per car, as the car scenes hold them: the model with its type and calibration.
            foreach (var car in config.Cars)
            {
                var type = car.Type;
                // Each car's scene name is registered with a builder that makes the model object.
                // The car and its type are captured per loop pass.
                Engine.RegisterScene(car.SceneName, () =>
                {
                    var model = new GameObject(car.SceneName);
                    var prefab = model.AddComponent<Cars.CarPrefab>();
                    prefab.CarType = type;
                    // Calibration grows with the type: type 3 gives 13 gas points and 16 damage
                    // points.
                    prefab.Calibration.UpgradeLevel0.GasPoints = 10 + type;
                    prefab.Calibration.UpgradeLevel0.DamagePoints = 10 + 2 * type;
                    var parts = model.AddComponent<Cars.CarParts>();
                    Engine.FillReferences(parts);
                    // Body color and wheel set cycle with the type. Type 9 gives body color 1 (9 %
                    // 8) and wheel set 1 (9 % 4).
                    parts.Materials.DefaultBodyColorNr = type % 8;
                    parts.Wheels.DefaultSet = type % 4;
                });
            }
        }

        /// <summary>
        /// The child keeps its local transform values. Its name is what Program.Find and
        /// Program.Tap look it up by.
        /// </summary>
        private static T Widget<T>(GameObject parent, string name) where T : Component
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child.AddComponent<T>();
        }

        /// <summary>A picker's tile prefab: its tile and the button that sends TileSelect to the picker; the picker's widgets sit in its panel.</summary>
        private static void SetTile<T>(UserInterfaceHelper picker, GameObject prefab) where T : Component
        {
            Engine.FillReferences(prefab.AddComponent<T>());
            // The message sits on the prefab's own object, so a tile built from it sends
            // TileSelect to the picker.
            Message(prefab, picker, "TileSelect");
            InPanel(picker);
        }

        static partial void SetLevelPicker(UserInterface.LevelPickerHelper picker)
        {
            picker.StandardBackName = "tile_standard";
            picker.CompletedBackName = "tile_completed";
            Engine.FillReferences(picker.DraggablePanel.gameObject.AddComponent<UIDraggablePanel>());
            Engine.FillReferences(picker.PrefabTile.AddComponent<UserInterface.LevelTile>());
            picker.PrefabTile.AddComponent<UIButtonMessage>();
            InPanel(picker);
        }
    }
}
