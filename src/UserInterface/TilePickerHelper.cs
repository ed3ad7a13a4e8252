using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// A picker that rebuilds its tiles, copies of PrefabTile in Table, each time it is shown.
    /// </summary>
    public abstract class TilePickerHelper : UserInterfaceHelper
    {
        public UITable Table;
        public GameObject PrefabTile;

        private readonly List<GameObject> _tiles = new List<GameObject>();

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
                foreach (var tile in _tiles)
                    Destroy(tile);
                _tiles.Clear();

                // The prefab is enabled only while cloning so the copies start active.
                PrefabTile.SetActive(true);
                DrawTiles();
                PrefabTile.SetActive(false);
            }

            yield return StartCoroutine(base.Show(visible));
            Table.Reposition();
        }

        #endregion

        #region Protected

        protected abstract void DrawTiles();

        /// <summary>
        /// A new tile of that name in the table; returns its tile component.
        /// </summary>
        protected T NewTile<T>(string name) where T : Component
        {
            var newTile = Instantiate(PrefabTile) as GameObject;
            newTile.transform.parent = Table.transform;
            newTile.name = name;
            newTile.transform.localPosition = Vector3.zero;
            newTile.transform.localScale = Vector3.one;
            _tiles.Add(newTile);
            return newTile.GetComponent<T>();
        }

        #endregion
    }
}
