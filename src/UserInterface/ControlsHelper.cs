/*
 * Places the on-screen driving controls and shows them. Each time they are shown, the steering
 * buttons are turned on or off for tilt steering. Steering and pedals swap sides only when
 * RefreshInvertedOption is called.
 */
using System;
using System.Collections;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The on-screen driving controls, laid out by the options: steering left and pedals right, or
    /// swapped with the inverted layout; no steering buttons with tilt steering.
    /// </summary>
    public class ControlsHelper : UserInterfaceHelper
    {
        public Transform Steering;
        public Transform Pedals;
        public GameObject SteeringButtons;

        private void Start()
        {
            // The panel waits at this offset, hidden, until Show brings it in.
            InterfaceObject.transform.localPosition = new Vector3(0, -150, 0);
            InterfaceObject.SetActive(false);
        }

        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                RefreshTiltOption();
            }

            yield return StartCoroutine(base.Show(visible));
        }

        public void RefreshInvertedOption()
        {
            var inverted = Managers.Profiles.Options.Graphics.InvertLayout;
            // Both sides come from the one flag, so steering and pedals end up on opposite sides:
            // inverted puts steering right and pedals left.
            Steering.localPosition = Side(Steering.localPosition, inverted);
            Pedals.localPosition = Side(Pedals.localPosition, !inverted);
        }

        public void RefreshTiltOption()
        {
            SteeringButtons.SetActive(!Managers.Profiles.Options.Controls.TiltSteering);
        }

        private static Vector3 Side(Vector3 position, bool right)
        {
            // Only the sign of x changes, so the distance from centre set in the scene is kept;
            // for example, x = -200 with right true becomes 200.
            position.x = right ? Math.Abs(position.x) : -Math.Abs(position.x);
            return position;
        }

        private void BtnPause()
        {
            ShowScene(SceneType.GamePause);
        }
    }
}
