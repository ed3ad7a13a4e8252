/*
 * Shows a lost-in-action run: a reward label, a waypoint counter with a progress bar, and a row of
 * bonus stars created from a prefab. Reset must come first, since it stores the waypoint count
 * that RefreshProgress divides by and rebuilds the stars that RefreshBonus lights.
 */
namespace UserInterface
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class ToolbarLostInAction
    {
        public GameObject Holder;

        public UILabel Reward;
        public UILabel Progress;
        public UISprite ProgressBarSprite;

        public GameObject StarPrefab;
        public Transform Grid;

        private int _waypoints;
        private readonly List<UISprite> _bonusStars = new List<UISprite>();

        public void Reset(int rewards, int bonus, int waypoints)
        {
            _waypoints = waypoints;

            ProgressBarSprite.width = 0;
            Progress.text = "0/" + _waypoints;
            Reward.text = rewards + (bonus > 0 ? " +" : string.Empty);

            // Stars from an earlier run are destroyed so that repeated resets do not pile them up.
            foreach (UISprite star in _bonusStars)
            {
                UnityEngine.Object.Destroy(star.gameObject);
            }

            _bonusStars.Clear();

            // Up to six stars sit 20 units apart. Larger counts are squeezed so the row stays
            // within about 120 units, so 8 stars get a spacing of 15.
            int interval = bonus <= 6 ? 20 : Mathf.FloorToInt(120 / bonus);

            for (int i = 0; i < bonus; i++)
            {
                GameObject starObject = (GameObject)UnityEngine.Object.Instantiate(StarPrefab);
                starObject.transform.parent = Grid;
                starObject.name = "Star_" + i;
                starObject.transform.localPosition = new Vector3(i * interval, 0f, 0f);
                starObject.transform.localScale = Vector3.one;
                starObject.SetActive(true);
                _bonusStars.Add(starObject.GetComponent<UISprite>());
            }
        }

        public void RefreshProgress(int progress)
        {
            // The bar's full width is 244, so 3 of 10 waypoints gives a width of 73.
            ProgressBarSprite.width = (int)(progress * 1f / _waypoints * 244f);
            Progress.text = progress + "/" + _waypoints;
        }

        public void RefreshBonus(int bonus)
        {
            if (bonus <= _bonusStars.Count)
            {
                // The bonus count starts at 1, so a bonus of 2 turns the second star white; values
                // above the star count are ignored.
                _bonusStars[bonus - 1].color = Color.white;
            }
        }
    }
}
