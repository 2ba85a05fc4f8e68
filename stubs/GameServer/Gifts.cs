// Stand-in for the Firebase function behind /sendGift: appends the gift to androidGift/<id> (id: who receives it) in the
// Firebase database file that the setting FIREBASE_DATABASE names, the file the games' Firebase stand-in shares, as the
// list of gifts the game reads there: {id, title, type, des, time, fromfbid, fromfbName, fromfbPhotoUrl}, friend being
// the sender. Without that file there is no database to write to, and the gift is only answered.
using System;
using System.Collections.Specialized;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    sealed class Gifts
    {
        readonly string database;

        public Gifts(string database) { this.database = database; }

        public JObject Send(NameValueCollection form)
        {
            string to = form["id"];
            if (string.IsNullOrEmpty(to)) return new JObject { ["code"] = 400, ["message"] = "no id" };
            if (!string.IsNullOrEmpty(database))
                lock (this)
                {
                    JObject root = Server.Load(database);
                    var gifts = (JObject)((root["androidGift"] ??= new JObject())[to] ??= new JObject());
                    gifts[gifts.Count.ToString()] = new JObject
                    {
                        ["id"] = form["friend"] + "_" + form["time"], ["title"] = form["title"], ["type"] = form["type"], ["des"] = form["des"],
                        ["time"] = form["time"], ["fromfbid"] = form["friend"], ["fromfbName"] = form["name"], ["fromfbPhotoUrl"] = form["photoUrl"],
                    };
                    string next = database + "." + Guid.NewGuid().ToString("N");
                    File.WriteAllText(next, root.ToString(Formatting.None));
                    File.Move(next, database, true);
                }
            return new JObject { ["code"] = 200, ["message"] = "ok" };
        }
    }
}
