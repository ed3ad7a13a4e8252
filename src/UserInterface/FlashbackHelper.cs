using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Shown while a flashback winds the run back; the game manager drives on once it is in.
    /// </summary>
    public class FlashbackHelper : UserInterfaceHelper
    {
        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }
    }
}
