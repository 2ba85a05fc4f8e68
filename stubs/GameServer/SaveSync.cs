// Stand-in for the game's save-sync server (/updateAndroidSyncData, /writeAndroidSyncData): keeps the last save it was
// sent per device and per Facebook id in saves.json of its state folder. An update answers the save kept before it (for
// the Facebook id when the save names one, else for the device) as web_data; a write only keeps. Request field msg and
// the answers are DES-CBC with the sync key, as DataSyncManager sends and reads them.
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    sealed class SaveSync
    {
        readonly string file;
        readonly JObject saves;

        public SaveSync(string file)
        {
            this.file = file;
            saves = Server.Load(file);
            saves["device"] ??= new JObject();
            saves["fb"] ??= new JObject();
        }

        /// <summary>Keeps the save in msg; the encrypted answer, with web_data when update is true.</summary>
        public string Receive(string msg, bool update)
        {
            JObject save = JObject.Parse(Des.Decrypt(Des.SyncKey, CipherMode.CBC, msg));
            string device = (string)save["DeviceId"] ?? "", fb = (string)save["FbUserId"] ?? "";
            var answer = new JObject { ["code"] = 200, ["message"] = "ok" };
            lock (saves)
            {
                JToken kept = fb.Length > 0 ? saves["fb"][fb] : saves["device"][device];
                if (update)
                {
                    answer["is_first_fb_bind"] = fb.Length > 0 && kept == null ? 1 : 0;
                    answer["is_fb_bind_full"] = 0;
                    answer["web_data"] = kept?.DeepClone() ?? JValue.CreateNull();
                }
                saves["device"][device] = save;
                if (fb.Length > 0) saves["fb"][fb] = save.DeepClone();
                Server.Save(file, saves);
            }
            return Des.Encrypt(Des.SyncKey, CipherMode.CBC, answer.ToString(Formatting.None));
        }
    }
}
