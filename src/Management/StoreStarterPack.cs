/*
 * Plain serializable record of integer item counts for a starter pack.
 */
using UnityEngine;

namespace Management
{
    [System.Serializable]
    public class StoreStarterPack
    {
        public int Stars, Coins, Flashbacks, Refuels, Repairs;
    }
}
