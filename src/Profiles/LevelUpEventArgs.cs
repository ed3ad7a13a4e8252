using System;

namespace Profiles
{
    /// <summary>
    /// Player level before and after a level-up.
    /// </summary>
    public class LevelUpEventArgs : EventArgs
    {
        public LevelUpEventArgs(int before, int after)
        {
            Before = before;
            After = after;
        }

        public int Before { get; private set; }

        public int After { get; private set; }
    }
}
