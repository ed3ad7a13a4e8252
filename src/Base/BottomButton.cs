using UnityEngine;
using UserInterface;

namespace Base
{
    /// <summary>
    /// Bottom-menu button: a click sends BottomButtonClick(Scene) to Target while enabled.
    /// </summary>
    public class BottomButton : MonoBehaviour
    {
        public GameObject Target;

        public UserInterfaceHelper.SceneType Scene;

        private bool _isEnabled = true;

        /// <summary>
        /// Disabling greys out the button (its UIImageButton) and ignores clicks.
        /// </summary>
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                var button = GetComponent<UIImageButton>();
                if (button != null)
                {
                    button.isEnabled = value;
                }
            }
        }

        private void OnClick()
        {
            if (_isEnabled)
            {
                Target.SendMessage("BottomButtonClick", Scene);
            }
        }
    }
}
