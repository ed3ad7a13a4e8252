using Management;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static partial void SetFinish(UserInterface.GameGuiFinishHelper finish)
        {
            finish.SuccessBar.gameObject.AddComponent<UISprite>();
        }
    }
}
