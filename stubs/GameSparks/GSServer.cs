// Stands in for the GameSparks service itself: it answers the SDK stand-in's requests from records kept
// in one JSON file, so every run of the game that names the same file plays on the same server.
// Settings (environment variables): GAMESPARKS_SERVER (the records file, default
// <Application.persistentDataPath>/../gamesparks-server.json), GAMESPARKS_OFFLINE=1 (unreachable: every
// request times out), GAMESPARKS_MIN_VERSION (the oldest game version a device may sign in with).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using UnityEngine;

namespace GameSparks.Core
{
    internal static class GSServer
    {
        // The service's configuration: its event handlers' keys (the game's CarwashGlobals holds the
        // same), their attributes, and its one leaderboard, which ranks the players' scores.
        private const string CarwashHandlerEvent = "carwapi";
        private const string PlayerInfoEvent = "carwashgpi";
        private const string ScoreAttribute = "REP";
        private const string QuestionsInfoAttribute = "QI";
        private const string PlayerNameAttribute = "NAME";
        private const string ReputationLeaderboard = "REPUTATION";

        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            IncludeFields = true,
            WriteIndented = true,
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
        };

        internal static bool Offline
        {
            get { return Environment.GetEnvironmentVariable("GAMESPARKS_OFFLINE") == "1"; }
        }

        /// <summary>
        /// Answers one request: the file is read, the request handled, and the file written when the
        /// records changed.
        /// </summary>
        internal static Dictionary<string, object> Handle(Dictionary<string, object> request)
        {
            if (Offline)
            {
                return Error("error", "timeout");
            }
            try
            {
                string path = RecordsPath();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                using (FileStream file = OpenLocked(path))
                {
                    MemoryStream bytes = new MemoryStream();
                    file.CopyTo(bytes);
                    string before = Encoding.UTF8.GetString(bytes.ToArray());
                    Records records = string.IsNullOrWhiteSpace(before) ? new Records() : JsonSerializer.Deserialize<Records>(before, JsonOptions);
                    Dictionary<string, object> answer = Dispatch(records, request);
                    string after = JsonSerializer.Serialize(records, JsonOptions);
                    if (after != before)
                    {
                        file.SetLength(0);
                        file.Position = 0;
                        byte[] text = Encoding.UTF8.GetBytes(after);
                        file.Write(text, 0, text.Length);
                    }
                    return answer;
                }
            }
            catch (Exception exception)
            {
                return Error("error", exception.Message);
            }
        }

        private static string RecordsPath()
        {
            string path = Environment.GetEnvironmentVariable("GAMESPARKS_SERVER");
            if (string.IsNullOrEmpty(path))
            {
                path = Path.Combine(Application.persistentDataPath, "..", "gamesparks-server.json");
            }
            return Path.GetFullPath(path);
        }

        /// <summary>
        /// Opens the file for this process alone, waiting while another run holds it.
        /// </summary>
        private static FileStream OpenLocked(string path)
        {
            for (int attempt = 0; ; attempt++)
            {
                try
                {
                    return new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);
                }
                catch (IOException) when (attempt < 100)
                {
                    Thread.Sleep(20);
                }
            }
        }

        private static Dictionary<string, object> Dispatch(Records records, Dictionary<string, object> request)
        {
            string requestClass = (string)request["@class"];
            if (requestClass == "DeviceAuthenticationRequest")
            {
                return Authenticate(records, request);
            }
            PlayerRecord player = records.Players.Find(p => p.Id == (string)request["playerId"]);
            if (player == null)
            {
                return Error("authentication", "NOTAUTHORIZED");
            }
            switch (requestClass)
            {
                case "ChangeUserDetailsRequest":
                    return ChangeDisplayName(records, player, (string)request["displayName"]);
                case "LogEventRequest":
                    return LogEvent(records, player, (string)request["eventKey"], (Dictionary<string, object>)request["attributes"]);
                case "LeaderboardDataRequest":
                    return Leaderboard(records, request);
            }
            return Error("@class", "UNKNOWN");
        }

        /// <summary>
        /// One player per device id; a new device gets a new player with a blank display name.
        /// </summary>
        private static Dictionary<string, object> Authenticate(Records records, Dictionary<string, object> request)
        {
            object scriptData;
            request.TryGetValue("scriptData", out scriptData);
            string version = scriptData == null ? null : ((GSData)scriptData).GetString("version");
            string minVersion = Environment.GetEnvironmentVariable("GAMESPARKS_MIN_VERSION");
            if (!string.IsNullOrEmpty(minVersion) && IsOlder(version, minVersion))
            {
                return Error("version", "OUTDATED");
            }
            object deviceId;
            if (!request.TryGetValue("deviceId", out deviceId) || string.IsNullOrEmpty((string)deviceId))
            {
                return Error("deviceId", "REQUIRED");
            }
            PlayerRecord player = records.Players.Find(p => p.DeviceId == (string)deviceId);
            if (player == null)
            {
                player = new PlayerRecord { Id = "player" + (records.Players.Count + 1), DeviceId = (string)deviceId, DisplayName = "" };
                records.Players.Add(player);
            }
            return new Dictionary<string, object> { { "userId", player.Id }, { "displayName", player.DisplayName } };
        }

        private static bool IsOlder(string version, string minVersion)
        {
            Version parsed, parsedMin;
            if (Version.TryParse(version, out parsed) && Version.TryParse(minVersion, out parsedMin))
            {
                return parsed < parsedMin;
            }
            return string.CompareOrdinal(version ?? "", minVersion) < 0;
        }

        /// <summary>
        /// Display names are unique: a name another player holds is refused.
        /// </summary>
        private static Dictionary<string, object> ChangeDisplayName(Records records, PlayerRecord player, string displayName)
        {
            if (records.Players.Exists(p => p != player && p.DisplayName == displayName))
            {
                return Error("displayName", "TAKEN");
            }
            player.DisplayName = displayName ?? "";
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// The service's event handlers: one keeps the player's score and questions info, the other
        /// looks up the questions info of the player with a display name.
        /// </summary>
        private static Dictionary<string, object> LogEvent(Records records, PlayerRecord player, string eventKey, Dictionary<string, object> attributes)
        {
            Dictionary<string, object> scriptData = new Dictionary<string, object>();
            object value;
            if (eventKey == CarwashHandlerEvent)
            {
                if (attributes.TryGetValue(ScoreAttribute, out value))
                {
                    player.Score = Convert.ToInt64(value);
                }
                if (attributes.TryGetValue(QuestionsInfoAttribute, out value))
                {
                    player.QuestionsInfo = (string)value;
                }
            }
            else if (eventKey == PlayerInfoEvent)
            {
                attributes.TryGetValue(PlayerNameAttribute, out value);
                PlayerRecord found = records.Players.Find(p => !string.IsNullOrEmpty(p.DisplayName) && p.DisplayName == (string)value);
                if (found != null && !string.IsNullOrEmpty(found.QuestionsInfo))
                {
                    scriptData[PlayerNameAttribute] = found.DisplayName;
                    scriptData[QuestionsInfoAttribute] = found.QuestionsInfo;
                }
            }
            else
            {
                return Error("eventKey", "UNKNOWN");
            }
            return new Dictionary<string, object> { { "scriptData", scriptData } };
        }

        /// <summary>
        /// Players with a display name and a score, highest score first, ranked 1..n.
        /// </summary>
        private static Dictionary<string, object> Leaderboard(Records records, Dictionary<string, object> request)
        {
            object shortCode;
            request.TryGetValue("leaderboardShortCode", out shortCode);
            if ((string)shortCode != ReputationLeaderboard)
            {
                return Error("leaderboardShortCode", "INVALID");
            }
            IEnumerable<PlayerRecord> ranked = records.Players
                .Where(p => !string.IsNullOrEmpty(p.DisplayName) && p.Score.HasValue)
                .OrderByDescending(p => p.Score.Value);
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            foreach (PlayerRecord player in ranked)
            {
                rows.Add(new Dictionary<string, object> { { "userName", player.DisplayName }, { "rank", (long)rows.Count + 1 }, { "score", player.Score.Value } });
            }
            return new Dictionary<string, object> { { "data", rows } };
        }

        private static Dictionary<string, object> Error(string key, string value)
        {
            return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { key, value } } } };
        }

        /// <summary>
        /// The records file: { "players": [ { "id", "deviceId", "displayName", "score", "questionsInfo" } ] }.
        /// </summary>
        private class Records
        {
            public List<PlayerRecord> Players = new List<PlayerRecord>();
        }

        private class PlayerRecord
        {
            public string Id;
            public string DeviceId;
            public string DisplayName;
            public long? Score;
            public string QuestionsInfo;
        }
    }
}
