using System;
using UnityEngine;

namespace Cars
{
    /// <summary>
    /// Root of a car model scene: the car's type and its handling calibration.
    /// </summary>
    public class CarPrefab : MonoBehaviour
    {
        public byte CarType;
        public CarCalibration Calibration = new CarCalibration();
    }

    /// <summary>
    /// Values per upgrade level; level 0 is the car as bought.
    /// </summary>
    [Serializable]
    public class CarCalibration
    {
        public CarCalibrationLevel UpgradeLevel0 = new CarCalibrationLevel();
    }

    [Serializable]
    public class CarCalibrationLevel
    {
        /// <summary>
        /// Fuel capacity.
        /// </summary>
        public int GasPoints;

        /// <summary>
        /// Damage the car takes before it is wrecked.
        /// </summary>
        public int DamagePoints;
    }
}
