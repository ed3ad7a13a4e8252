using Base;
using Management;
using UnityEngine;

namespace UserInterface
{
    /// <summary>
    /// A stage picker tile: the stage's name, and a mark once the stage is completed in the current mode.
    /// </summary>
    public class StageTile : BaseBehaviour
    {
        public UILabel StageName;
        public GameObject Completed;

        public AppRunner.StageType Stage { get; set; }
    }
}
