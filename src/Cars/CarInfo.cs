using Management;
using Profiles;

namespace Cars
{
    /// <summary>
    /// The selected car: its type, the player's record of it (null when not owned), its config and
    /// settings, and the loaded model.
    /// </summary>
    public class CarInfo
    {
        public byte Type = 100;
        public ProfilePlayerCar Owned;
        public ConfigCar Config;
        public SettingsCars Settings;
        public CarPrefab Prefab;
        public CarParts Parts;
    }
}
