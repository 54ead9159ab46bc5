// Replaces the bridge client library: the members of Bridge that the program calls, over version 1
// of the bridge's HTTP/JSON API.
using HueLib_base;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net;

namespace HueLib
{
    public class Bridge
    {
        private string _apikey;

        public Bridge(IPAddress ip, string apikey)
        {
            IpAddress = ip;
            _apikey = apikey;
            lastMessages = new MessageCollection(null);
        }

        public IPAddress IpAddress { get; set; }

        /// <summary>
        /// The messages of the last reply; empty when the reply held none.
        /// </summary>
        public MessageCollection lastMessages { get; private set; }

        /// <summary>
        /// Asks the bridge for a new user; on success the bridge keeps it for its later calls.
        /// </summary>
        public string CreateUser(string devicetype)
        {
            lastMessages = new MessageCollection(Hue.Send(IpAddress, "POST", "/api", JsonConvert.SerializeObject(new { devicetype = devicetype })));

            Success s = lastMessages.OfType<Success>().FirstOrDefault(m => m.address == "username");
            if (s == null) return null;

            _apikey = s.value.ToString();
            return _apikey;
        }

        public Sensor GetSensor(int id)
        {
            JToken reply = Hue.Send(IpAddress, "GET", "/api/" + _apikey + "/sensors/" + id, null);
            lastMessages = new MessageCollection(reply);
            if (reply is JArray) return null;

            Sensor sensor = new Sensor();
            if ((string)reply["type"] == "Daylight")
                sensor.config = reply["config"].ToObject<DaylightSensorConfig>();
            else
                sensor.config = reply["config"];

            return sensor;
        }

        public bool UpdateSensor(int id, Sensor sensor)
        {
            lastMessages = new MessageCollection(Hue.Send(IpAddress, "PUT", "/api/" + _apikey + "/sensors/" + id + "/config", JsonConvert.SerializeObject(sensor.config)));

            return !lastMessages.OfType<Error>().Any();
        }
    }
}
