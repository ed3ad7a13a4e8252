using Base;

namespace UserInterface
{
    /// <summary>
    /// A car picker tile: the car's picture and, for a car the player does not own, its required level.
    /// </summary>
    public class CarTile : BaseBehaviour
    {
        public UISprite CarImage;
        public UILabel RequiredLevel;

        public byte Type { get; set; }
    }
}
