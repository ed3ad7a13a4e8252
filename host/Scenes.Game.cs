using Management;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static partial void SetToolbar(UserInterface.ToolbarHelper toolbar)
        {
            toolbar.Common.GameModeSprites = new[] { "mode_ta", "mode_fr", "mode_lia", "mode_vp" };
        }
    }
}
