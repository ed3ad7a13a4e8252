/*
 * Plays a set of tweens on a holder and reports how long the caller should wait before hiding it.
 */
namespace UserInterface
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class ToolbarDamageGasAnimation
    {
        public GameObject Holder;
        public List<UITweener> Tweens;

        public float PlayAnim()
        {
            Holder.SetActive(true);
            foreach (UITweener tween in Tweens)
            {
                tween.Reset();
                tween.Play(true);
            }

            // The first tween's duration stands for the whole animation's length.
            return Tweens[0].duration;
        }
    }
}
