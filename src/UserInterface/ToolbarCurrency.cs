/*
 * Inspector-set references for the toolbar's currency label, store button and the store button's
 * periodic glow.
 */
namespace UserInterface
{
    using System;
    using UnityEngine;

    [Serializable]
    public class ToolbarCurrency
    {
        public Transform Parent;
        public UIImageButton StoreButton;
        public UILabel CurrencyLabel;
        public GameObject StoreButtonGlow;
        public int StoreButtonGlowInterval;
    }
}
