// Replaces the bridge client library: the sensor types that the program reads and writes.
namespace HueLib_base
{
    public class Sensor
    {
        /// <summary>
        /// A DaylightSensorConfig for a daylight sensor, else the config as the bridge gave it.
        /// </summary>
        public object config { get; set; }
    }

    public class DaylightSensorConfig
    {
        public string lat { get; set; }
        public string @long { get; set; }
        public sbyte sunriseoffset { get; set; }
        public sbyte sunsetoffset { get; set; }
    }
}
