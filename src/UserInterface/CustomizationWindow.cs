using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// A small dialog over another window (e.g. "not enough coins"). Its buttons report back to
    /// the window that opened it, by the names BtnWindowCancel and BtnWindowStore.
    /// </summary>
    public class CustomizationWindow : UserInterfaceHelper
    {
        private GameObject _callbackTarget;

        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        /// <summary>
        /// Sets the object that gets the button messages; null clears it.
        /// </summary>
        public void Refresh(GameObject callbackTarget)
        {
            _callbackTarget = callbackTarget;
        }

        private void BtnWindowCancel()
        {
            Forward("BtnWindowCancel");
        }

        private void BtnWindowStore()
        {
            Forward("BtnWindowStore");
        }

        private void Forward(string message)
        {
            if (_callbackTarget != null)
            {
                _callbackTarget.SendMessage(message);
            }
        }
    }
}
