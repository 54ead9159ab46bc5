// Replaces the bridge client library: bridge detection and the HTTP exchange that Bridge uses.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Net;
using System.Text;

namespace HueLib
{
    public static class Hue
    {
        /// <summary>
        /// True only when the address answers with a bridge's config.
        /// </summary>
        public static bool isBridge(IPAddress ip)
        {
            try
            {
                JObject config = Send(ip, "GET", "/api/config", null) as JObject;

                return config != null && config["bridgeid"] != null;
            }
            catch (WebException)
            {
                return false;
            }
            catch (JsonException)
            {
                return false;
            }
        }

        internal static JToken Send(IPAddress ip, string method, string path, string body)
        {
            HttpWebRequest request = WebRequest.CreateHttp(new UriBuilder("http", ip.ToString(), 80, path).Uri);
            request.Method = method;
            request.Timeout = 3000;
            request.ReadWriteTimeout = 3000;

            if (body != null)
            {
                byte[] data = Encoding.UTF8.GetBytes(body);
                request.ContentType = "application/json";
                using (Stream s = request.GetRequestStream())
                    s.Write(data, 0, data.Length);
            }

            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return JToken.Parse(reader.ReadToEnd());
        }
    }
}
