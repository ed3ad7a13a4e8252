using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// The store's front page: leads to the star, coin and free-offer pages. There is no billing
    /// here; the pages only show what is on offer.
    /// </summary>
    public class StoreHelper : UserInterfaceHelper
    {
        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        private void BtnStars()
        {
            ShowStore(SceneType.StoreStars);
        }

        private void BtnCoins()
        {
            ShowStore(SceneType.StoreCoins);
        }

        private void BtnFreeOffers()
        {
            ShowStore(SceneType.StoreFreeOffers);
        }

        /// <summary>
        /// Back to the scene that opened the store, as the back key does.
        /// </summary>
        private void BtnBack()
        {
            Managers.Menu.BackClick();
        }
    }
}
