using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The Facebook publish-permission dialog of the game scene; the back key is ignored while it
    /// is up.
    /// </summary>
    public class FacebookPermissionHelper : UserInterfaceHelper
    {
        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }
    }
}
