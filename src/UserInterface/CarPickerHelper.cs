using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Management;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// Car picker behind the garage's Cars button; rebuilds one tile per car each time it is shown.
    /// </summary>
    public class CarPickerHelper : UserInterfaceHelper
    {
        public UITable Table;
        public GameObject PrefabTile;

        private readonly List<CarTile> _tiles = new List<CarTile>();

        #region Mono

        private void Start()
        {
            InterfaceObject.SetActive(false);
            PrefabTile.SetActive(false);
        }

        #endregion

        #region Public

        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                DrawTiles();
            }

            yield return StartCoroutine(base.Show(visible));
            Table.Reposition();
        }

        #endregion

        #region Protected

        private void DrawTiles()
        {
            foreach (var tile in _tiles)
                Destroy(tile.gameObject);
            _tiles.Clear();

            // The prefab is enabled only while cloning so the copies start active.
            PrefabTile.SetActive(true);
            foreach (var config in Managers.Runner.Config.Cars)
            {
                var newTile = Instantiate(PrefabTile) as GameObject;
                newTile.transform.parent = Table.transform;
                newTile.name = ((AppRunner.CarType)config.Type).ToString();
                newTile.transform.localPosition = Vector3.zero;
                newTile.transform.localScale = Vector3.one;
                var carTile = newTile.GetComponent<CarTile>();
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
                _tiles.Add(carTile);
            }

            PrefabTile.SetActive(false);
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
