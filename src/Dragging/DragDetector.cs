using UnityEngine;

namespace Dragging
{
    /// <summary>
    /// The garage's drag area: the garage enables it only while its screen is fully shown. The
    /// camera it would turn is not in this part of the program, so it holds no behaviour.
    /// </summary>
    public class DragDetector : MonoBehaviour
    {
    }
}
