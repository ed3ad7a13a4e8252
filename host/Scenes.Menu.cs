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
    }
}
