using System;
using UnityEngine;

namespace Base
{
    /// <summary>
    /// Wheel axis as set on wheel prefabs; the inverted values mirror the axis.
    /// </summary>
    public enum Axis
    {
        x,
        y,
        z,
        inverted_x,
        inverted_y,
        inverted_z
    }

    /// <summary>
    /// Base of the game's behaviours: time formatting and axis helpers.
    /// </summary>
    public class BaseBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Race time as "mm:ss.ff", e.g. 65.5 gives "01:05.50".
        /// </summary>
        public static string FormatTime(float seconds)
        {
            var hundredths = (long)Math.Floor(Math.Max(0.0, seconds) * 100.0 + 0.001);
            return string.Format("{0:00}:{1:00}.{2:00}", hundredths / 6000, hundredths / 100 % 60, hundredths % 100);
        }

        /// <summary>
        /// Long spans (e.g. total play time) as "hh:mm", whole minutes.
        /// </summary>
        public static string FormatTimeMinutes(float seconds)
        {
            var minutes = (long)Math.Max(0.0, seconds) / 60;
            return string.Format("{0:00}:{1:00}", minutes / 60, minutes % 60);
        }

        /// <summary>
        /// Countdowns as "hh:mm:ss", whole seconds.
        /// </summary>
        public static string FormatTimeHoursMinutesSeconds(float seconds)
        {
            var total = (long)Math.Max(0.0, seconds);
            return string.Format("{0:00}:{1:00}:{2:00}", total / 3600, total / 60 % 60, total % 60);
        }

        /// <summary>
        /// Unit vector of the axis: x right, y up, z forward; inverted axes negated.
        /// </summary>
        protected static Vector3 GetAxisVector(Axis axis)
        {
            switch (axis)
            {
                case Axis.x: return new Vector3(1f, 0f, 0f);
                case Axis.y: return new Vector3(0f, 1f, 0f);
                case Axis.z: return new Vector3(0f, 0f, 1f);
                case Axis.inverted_x: return new Vector3(-1f, 0f, 0f);
                case Axis.inverted_y: return new Vector3(0f, -1f, 0f);
                case Axis.inverted_z: return new Vector3(0f, 0f, -1f);
                default: return new Vector3(0f, 0f, 0f);
            }
        }

        /// <summary>
        /// Wraps each euler component into [0, 360).
        /// </summary>
        protected static Vector3 ToEulerAngle(Vector3 euler)
        {
            return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z));
        }

        private static float Wrap(float angle)
        {
            angle %= 360f;
            return angle < 0f ? angle + 360f : angle;
        }
    }
}
