/*
 * Groups the toolbar's six floating value texts, one for each ToolbarHelper.ToolbarFloatType, so
 * they can be hidden together.
 */
namespace UserInterface
{
    using System;

    [Serializable]
    public class ToolbarFloats
    {
        public ToolbarFloat Stars;
        public ToolbarFloat Coins;
        public ToolbarFloat Fuel;
        public ToolbarFloat Damage;
        public ToolbarFloat Experience;
        public ToolbarFloat TimePenalty;

        /// <summary>
        /// ToolbarHelper calls this at Start, so no float is visible before its first gain.
        /// </summary>
        public void Reset()
        {
            Stars.DisableFloat();
            Coins.DisableFloat();
            Fuel.DisableFloat();
            Damage.DisableFloat();
            Experience.DisableFloat();
            TimePenalty.DisableFloat();
        }
    }
}
