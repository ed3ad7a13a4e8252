/*
 * Swaps the game's shared fonts to a set that matches the current language.
 * LocalizationAtlasHelper compares the language name with its Japanese and Korean strings and
 * picks the matching LocalizationAtlasObject, or the default set otherwise. SetAtlases then loads
 * the FontReferences prefab from Resources and points each named child font's replacement at the
 * chosen set.
 */
using UnityEngine;
using System;

namespace UserInterface
{
    /// <summary>
    /// Serializable, so the five font slots can be filled in the Inspector for each language.
    /// </summary>
    [Serializable]
    public class LocalizationAtlasObject
    {
        public UIFont TextSmall;
        public UIFont TextMedium;
        public UIFont HeadersSmall;
        public UIFont HeadersMedium;
        public UIFont HeadersLarge;

        /// <summary>
        /// Copies the five font references from another set into this one; both sets then point at
        /// the same fonts.
        /// </summary>
        public void SetFonts(LocalizationAtlasObject atlases)
        {
            this.TextSmall = atlases.TextSmall;
            this.TextMedium = atlases.TextMedium;
            this.HeadersSmall = atlases.HeadersSmall;
            this.HeadersMedium = atlases.HeadersMedium;
            this.HeadersLarge = atlases.HeadersLarge;
        }
    }

    public class LocalizationAtlasHelper : MonoBehaviour
    {
        public LocalizationAtlasObject ReferenceAtlases;

        public LocalizationAtlasObject DefaultAtlases;
        public LocalizationAtlasObject JapaneseAtlases;
        public LocalizationAtlasObject KoreanAtlases;

        public String Japanese;
        public String Korean;

        /// <summary>
        /// Applies the fonts once at start-up for the language already active.
        /// </summary>
        private void Start()
        {
            OnLocalize(Localization.instance);
        }
 
        private void OnLocalize(Localization localization)
        {            
            // This is plain string equality, so the language name must match the Japanese or
            // Korean field exactly.
            if (localization.currentLanguage == this.Japanese)
            {
                this.SetAtlases(JapaneseAtlases);
            }
            else if (localization.currentLanguage == this.Korean)
            {
                this.SetAtlases(KoreanAtlases);
            }
            else
            {
                this.SetAtlases(DefaultAtlases);
            }
        }

        private void SetAtlases(LocalizationAtlasObject atlas)
        {
            // FindChild looks up direct children by name, so the prefab must contain these five
            // children, each with a UIFont.
            GameObject go = Resources.Load<GameObject>("FontReferences");
            
            go.transform.FindChild("Text_Small").GetComponent<UIFont>().replacement = atlas.TextSmall;
            go.transform.FindChild("Text_Medium").GetComponent<UIFont>().replacement = atlas.TextMedium;

            go.transform.FindChild("Headers_Small").GetComponent<UIFont>().replacement = atlas.HeadersSmall;
            go.transform.FindChild("Headers_Medium").GetComponent<UIFont>().replacement = atlas.HeadersMedium;
            go.transform.FindChild("Headers_Large").GetComponent<UIFont>().replacement = atlas.HeadersLarge;
        }
    }
}
