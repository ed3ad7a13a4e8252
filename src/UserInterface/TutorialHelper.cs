using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The tutorial's start window; its button starts the run like the start windows of the game
    /// modes.
    /// </summary>
    public class TutorialHelper : UserInterfaceHelper
    {
        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        private void BtnStart()
        {
            StartCoroutine(ShowScene(SceneType.None, "WinStart_BtnStart"));
        }
    }
}
