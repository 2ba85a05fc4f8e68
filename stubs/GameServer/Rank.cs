// Stand-in for the game's rank server (/uploadScore, /uploadScoreSandbox, /words/score/getListV2): adds each uploaded
// score (the points a player made since his last upload, RankData.UpLoadInfos) to his total of the week, weeks starting
// on Monday 00:00 UTC, and lists this week's and last week's players by total, with the asking device's place in each
// (1 for the first, 0 when absent) and the start of this week as refersTime. Kept in rank.json of its state folder.
using System;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    sealed class Rank
    {
        readonly string file;
        readonly JObject weeks;

        public Rank(string file)
        {
            this.file = file;
            weeks = Server.Load(file);
        }

        static long WeekStart(DateTimeOffset now) =>
            now.ToUnixTimeSeconds() - (long)((int)now.UtcDateTime.DayOfWeek + 6) % 7 * 86400 - (long)now.UtcDateTime.TimeOfDay.TotalSeconds;

        /// <summary>Adds the row's score to its device's total of this week.</summary>
        public JObject Upload(string row)
        {
            JObject upload = JObject.Parse(row);
            string device = (string)upload["deviceId"];
            if (string.IsNullOrEmpty(device)) return new JObject { ["code"] = 400, ["message"] = "no deviceId" };
            DateTimeOffset now = DateTimeOffset.UtcNow;
            string week = WeekStart(now).ToString(CultureInfo.InvariantCulture);
            lock (weeks)
            {
                var players = (JObject)(weeks[week] ??= new JObject());
                int total = (int?)players[device]?["score"] ?? 0;
                int.TryParse((string)upload["score"], NumberStyles.Integer, CultureInfo.InvariantCulture, out int score);
                players[device] = new JObject
                {
                    ["deviceId"] = device,
                    ["fbId"] = (string)upload["fbId"] ?? "",
                    ["fbName"] = (string)upload["fbName"] ?? "",
                    ["tempName"] = (string)upload["tempName"] ?? "",
                    ["headUrl"] = (string)upload["headUrl"] ?? "",
                    ["score"] = total + score,
                    ["time"] = now.ToUnixTimeSeconds(),
                };
                Server.Save(file, weeks);
            }
            return new JObject { ["code"] = 0, ["message"] = "ok" };
        }

        public JObject List(string device)
        {
            DateTimeOffset now = DateTimeOffset.UtcNow;
            long week = WeekStart(now);
            JArray current, last;
            lock (weeks)
            {
                current = Ranked(week);
                last = Ranked(week - 7 * 86400);
            }
            return new JObject
            {
                ["code"] = 0,
                ["data"] = new JObject
                {
                    ["currentLists"] = current,
                    ["lastWeekLists"] = last,
                    ["time"] = now.ToUnixTimeSeconds(),
                    ["myRanking"] = Place(current, device),
                    ["lastWeekRanking"] = Place(last, device),
                    ["refersTime"] = week,
                },
            };
        }

        /// <summary>The week's players by total, highest first, each with the score as text as the game reads it.</summary>
        JArray Ranked(long week)
        {
            var players = weeks[week.ToString(CultureInfo.InvariantCulture)] as JObject ?? new JObject();
            return new JArray(players.Properties().Select(p => (JObject)p.Value.DeepClone())
                .OrderByDescending(p => (int)p["score"]).ThenBy(p => (long)p["time"])
                .Select(p => { p["score"] = p["score"].ToString(); return p; }));
        }

        static int Place(JArray list, string device) =>
            list.Select((p, i) => (string)p["deviceId"] == device ? i + 1 : 0).FirstOrDefault(i => i > 0);
    }
}
