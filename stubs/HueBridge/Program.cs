// Stand-in for the bridge device: serves the parts of version 1 of its HTTP/JSON API that the
// program uses, on port 80 of 127.0.0.1 or of the address given as the argument, with its state in
// memory. Enter in the console presses the link button for 30 seconds.
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace HueBridge
{
    static class Program
    {
        static readonly HashSet<string> _users = new HashSet<string>();
        static readonly Dictionary<string, JObject> _sensors = new Dictionary<string, JObject>();
        static DateTime _linkButtonUntil = DateTime.MinValue;

        static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "127.0.0.1";

            // Every bridge has its daylight sensor as sensor 1.
            _sensors["1"] = JObject.FromObject(new
            {
                name = "Daylight",
                type = "Daylight",
                config = new { on = true, lat = "none", @long = "none", sunriseoffset = 30, sunsetoffset = -30 }
            });

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + address + ":80/");
            listener.Start();
            Console.WriteLine("Bridge stand-in listening on " + address + ". Press Enter to press the link button.");

            new Thread(() =>
            {
                while (true)
                    Serve(listener.GetContext());
            }).Start();

            while (Console.ReadLine() != null)
            {
                lock (_users) _linkButtonUntil = DateTime.Now.AddSeconds(30);
                Console.WriteLine("Link button pressed for 30 seconds.");
            }
        }

        static void Serve(HttpListenerContext context)
        {
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            string[] path = context.Request.Url.AbsolutePath.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            JToken reply;

            lock (_users) reply = Answer(context.Request.HttpMethod, path, body);

            byte[] data = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(data, 0, data.Length);
            context.Response.Close();
        }

        static JToken Answer(string method, string[] path, string body)
        {
            string address = "/" + String.Join("/", path.Skip(2));

            if (path.Length == 0 || path[0] != "api")
                return Error(3, "/", "resource, /, not available");

            if (method == "GET" && path.Length == 2 && path[1] == "config")
                return JObject.FromObject(new { name = "Bridge stand-in", bridgeid = "001788FFFE000001" });

            if (method == "POST" && path.Length == 1)
            {
                if (DateTime.Now > _linkButtonUntil)
                    return Error(101, "", "link button not pressed");

                string user = Guid.NewGuid().ToString("N");
                _users.Add(user);
                Console.WriteLine("User created for " + (string)JObject.Parse(body)["devicetype"] + ".");
                return new JArray(new JObject(new JProperty("success", new JObject(new JProperty("username", user)))));
            }

            if (path.Length < 2 || !_users.Contains(path[1]))
                return Error(1, address, "unauthorized user");

            JObject sensor;
            // Only single sensors under /api/<user>/sensors/<id> are served, so a GET of
            // /api/<user>/sensors gives error 3 here, where the bridge answers with all its
            // sensors.
            if (path.Length < 4 || path[2] != "sensors" || !_sensors.TryGetValue(path[3], out sensor))
                return Error(3, address, "resource, " + address + ", not available");

            if (method == "GET" && path.Length == 4)
                return sensor;

            if (method == "PUT" && path.Length == 5 && path[4] == "config")
            {
                JArray successes = new JArray();
                // Every property is stored and reported as a success without any check, unlike the
                // bridge, which answers unknown names or invalid values with an error.
                foreach (JProperty p in JObject.Parse(body).Properties())
                {
                    sensor["config"][p.Name] = p.Value;
                    successes.Add(new JObject(new JProperty("success", new JObject(new JProperty(address + "/" + p.Name, p.Value)))));
                }
                return successes;
            }

            return Error(3, address, "resource, " + address + ", not available");
        }

        static JArray Error(int type, string address, string description)
        {
            return new JArray(JObject.FromObject(new { error = new { type, address, description } }));
        }
    }
}
