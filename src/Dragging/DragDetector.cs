using UnityEngine;

namespace Dragging
{
    /// <summary>
    /// Turns the garage camera while the player drags; the garage enables it only while its
    /// screen is fully shown.
    /// </summary>
    public class DragDetector : MonoBehaviour
    {
    }
}
