using Management;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static partial void SetMainMenu(AppMenu menu)
        {
            Engine.FillReferences(menu.MainMenu.NewsPanel.gameObject.AddComponent<UIDraggablePanel>());
        }

        static partial void SetSideWindows(AppMenu menu)
        {
            menu.Profile.InterfaceObject.AddComponent<UIPanel>();
        }

        static partial void SetToolbar(UserInterface.ToolbarHelper toolbar)
        {
            toolbar.Common.GameModeSprites = new[] { "mode_ta", "mode_fr", "mode_lia", "mode_vp" };
        }

        static partial void SetLevelPicker(UserInterface.LevelPickerHelper picker)
        {
            Engine.FillReferences(picker.DraggablePanel.gameObject.AddComponent<UIDraggablePanel>());
            Engine.FillReferences(picker.PrefabTile.AddComponent<UserInterface.LevelTile>());
            picker.PrefabTile.AddComponent<UIButtonMessage>();
        }

        static partial void SetGameGui(AppGameGui gui)
        {
            gui.GameGui.WindowFinish.SuccessBar.gameObject.AddComponent<UISprite>();
        }
    }
}
