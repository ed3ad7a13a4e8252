using Management;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static partial void SetLevelPicker(UserInterface.LevelPickerHelper picker)
        {
            Engine.FillReferences(picker.DraggablePanel.gameObject.AddComponent<UIDraggablePanel>());
            Engine.FillReferences(picker.PrefabTile.AddComponent<UserInterface.LevelTile>());
            picker.PrefabTile.AddComponent<UIButtonMessage>();
        }
    }
}
