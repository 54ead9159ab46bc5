// Replaces the bridge client library: the messages of a bridge's reply.
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace HueLib
{
    public class MessageCollection : IEnumerable<Message>
    {
        private readonly List<Message> _messages = new List<Message>();

        /// <summary>
        /// Reads the messages of a reply's array; any other reply holds none.
        /// </summary>
        internal MessageCollection(JToken reply)
        {
            if (!(reply is JArray)) return;

            foreach (JToken item in reply)
            {
                JToken error = item["error"];
                JToken success = item["success"];

                if (error != null)
                    _messages.Add(error.ToObject<Error>());
                else if (success is JObject && success["id"] != null)
                    _messages.Add(new CreationSuccess { id = (string)success["id"] });
                else if (success is JObject)
                    foreach (JProperty p in ((JObject)success).Properties())
                        _messages.Add(new Success { address = p.Name, value = p.Value.ToObject<object>() });
                else if (success != null)
                    _messages.Add(new DeletionSuccess { success = (string)success });
            }
        }

        public int SuccessCount()
        {
            return _messages.Count(m => !(m is Error));
        }

        public IEnumerator<Message> GetEnumerator()
        {
            return _messages.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public override string ToString()
        {
            return String.Join(Environment.NewLine, _messages);
        }
    }

    public abstract class Message
    {
    }

    public class Error : Message
    {
        public int type { get; set; }
        public string address { get; set; }
        public string description { get; set; }

        public override string ToString()
        {
            return String.Format("Type : {0}, Address : {1}, Description : {2}", type, address, description);
        }
    }

    public class Success : Message
    {
        public string address { get; set; }
        public object value { get; set; }

        public override string ToString()
        {
            return String.Format("Address : {0}, Value : {1}", address, value);
        }
    }

    public class CreationSuccess : Message
    {
        public string id { get; set; }
    }

    public class DeletionSuccess : Message
    {
        public string success { get; set; }
    }
}
