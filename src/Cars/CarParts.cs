using System;
using Management;
using UnityEngine;

namespace Cars
{
    /// <summary>
    /// The customisable parts of a loaded car model: paint, wheels, license plate, reflections and
    /// model quality.
    /// </summary>
    public class CarParts : MonoBehaviour
    {
        public CarMaterials Materials = new CarMaterials();
        public CarWheels Wheels = new CarWheels();

        public bool HighQuality { get; private set; }
        public Texture2D LicensePlate { get; private set; }

        public void SetQuality(bool highQuality)
        {
            HighQuality = highQuality;
        }

        public void SetCubemap(Cubemap cubemap)
        {
            // Reflections and materials only show on screen; nothing is rendered here.
        }

        public void SetLicensePlate(Texture2D plate)
        {
            LicensePlate = plate;
        }
    }

    [Serializable]
    public class CarMaterials
    {
        /// <summary>
        /// Index into the customization's repaint colours of the factory paint.
        /// </summary>
        public int DefaultBodyColorNr;

        public Color BodyColor { get; private set; }

        public void SetBodyColor(Color color)
        {
            BodyColor = color;
        }
    }

    [Serializable]
    public class CarWheels
    {
        /// <summary>
        /// Index into the customization's rim sets of the factory rims.
        /// </summary>
        public int DefaultSet;

        public ConfigRims WheelSet { get; private set; }

        public void SetWheelSet(ConfigRims set, Material material)
        {
            WheelSet = set;
        }
    }
}
