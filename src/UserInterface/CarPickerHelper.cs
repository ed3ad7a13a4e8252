using System.Linq;
using Management;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Car picker behind the garage's Cars button; rebuilds one tile per car each time it is shown.
    /// </summary>
    public class CarPickerHelper : TilePickerHelper
    {
        #region Protected

        protected override void DrawTiles()
        {
            foreach (var config in Managers.Runner.Config.Cars)
            {
                var carTile = NewTile<CarTile>(((AppRunner.CarType)config.Type).ToString());
                carTile.Type = config.Type;

                // The picture is placed as the valet parking window places it, at the car's own height.
                carTile.CarImage.spriteName = config.AtlasName;
                var pos = carTile.CarImage.transform.localPosition;
                pos.y = config.CarPickerVertPosition;
                carTile.CarImage.transform.localPosition = pos;
                carTile.CarImage.MakePixelPerfect();

                var owned = Managers.Profiles.Player.UnlockedCars.Exists(c => c.Type == config.Type);
                carTile.RequiredLevel.gameObject.SetActive(!owned);
                carTile.RequiredLevel.text = string.Format(GameLocalization.Game.Labels.ModeReq,
                    Managers.Runner.Config.Settings.Cars.First(c => c.Type == config.Type).RequiredLevel);
            }
        }

        #endregion

        #region OnClick Handlers

        /// <summary>
        /// The tapped car becomes the selected one; the garage loads it and offers its unlock panel
        /// when the player does not own it.
        /// </summary>
        private void TileSelect(GameObject button)
        {
            NGUITools.PlaySound(SoundClick);
            Managers.Runner.Car = button.GetComponent<CarTile>().Type;
            Managers.Runner.UpdateCarInfo(Managers.Profiles.Player);
            ShowScene(SceneType.Garage);
        }

        #endregion
    }
}
