using System.Collections.Generic;
using System.Xml.Serialization;

namespace Stages
{
    /// <summary>
    /// A stage's data file (Resources "stage" + ((int)StageType + 1)): its levels with reference
    /// times, and its mazes for lost in action.
    /// </summary>
    [System.Serializable]
    [XmlRoot("stage")]
    public class StageSerializable
    {
        [XmlArray("levels")]
        [XmlArrayItem("l")]
        public List<SerialLevel> Levels = new List<SerialLevel>();

        [XmlArray("mazes")]
        [XmlArrayItem("m")]
        public List<SerialMaze> Maze = new List<SerialMaze>();
    }

    [System.Serializable]
    public class SerialLevel
    {
        /// <summary>
        /// Time-attack goal times, one entry per car.
        /// </summary>
        [XmlElement("t")]
        public List<SerialTime> Times = new List<SerialTime>();
    }

    /// <summary>
    /// Goal times in seconds of a level for car CarId: First gold, Second silver, Third bronze.
    /// </summary>
    [System.Serializable]
    public class SerialTime
    {
        [XmlAttribute("c")]
        public byte CarId;

        [XmlAttribute("a")]
        public float First;

        [XmlAttribute("b")]
        public float Second;

        [XmlAttribute("d")]
        public float Third;
    }

    /// <summary>
    /// A lost-in-action maze of SizeX by SizeY cells, with its waypoints to reach and bonus stars
    /// to take.
    /// </summary>
    [System.Serializable]
    public class SerialMaze
    {
        [XmlAttribute("x")]
        public int SizeX;

        [XmlAttribute("y")]
        public int SizeY;

        [XmlAttribute("w")]
        public int Waypoints;

        [XmlAttribute("b")]
        public int BonusStars;
    }
}
