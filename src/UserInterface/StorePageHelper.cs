using System.Collections;
using System.Linq;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// A store page listing the star or the coin packs of the settings with their prices.
    /// </summary>
    public class StorePageHelper : UserInterfaceHelper
    {
        /// <summary>
        /// True for the coin page, false for the star page.
        /// </summary>
        public bool SellsCoins;

        /// <summary>
        /// One label per pack, in the order of the settings; labels without a pack are hidden.
        /// </summary>
        public UILabel[] Packs;

        private void Start()
        {
            InterfaceObject.transform.localPosition = new Vector3(0, 600, 0);
            InterfaceObject.SetActive(false);
        }

        public override IEnumerator Show(bool visible)
        {
            if (visible)
            {
                var packs = Managers.Runner.Config.Settings.Purchases.Where(p => SellsCoins ? p.Coins > 0 : p.Stars > 0).ToList();
                for (var i = 0; i < Packs.Length; i++)
                {
                    Packs[i].gameObject.SetActive(i < packs.Count);
                    if (i < packs.Count)
                    {
                        Packs[i].text = string.Format("{0} {1:#,##0}  {2}", SellsCoins ? "[@]" : "[*]",
                                                      SellsCoins ? packs[i].Coins : packs[i].Stars, packs[i].Price);
                    }
                }
            }

            yield return StartCoroutine(base.Show(visible));
        }

        /// <summary>
        /// Back to the store's front page, as the back key does.
        /// </summary>
        private void BtnBack()
        {
            Managers.Menu.BackClick();
        }
    }
}
