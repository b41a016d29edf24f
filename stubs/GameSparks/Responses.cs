// Stands in for the GameSparks SDK (namespace GameSparks.Api.Responses): the answers to the requests.
using System.Collections.Generic;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    /// <summary>
    /// An answer: either errors (keyed by what failed) or the data the request asked for.
    /// </summary>
    public class GSTypedResponse
    {
        internal GSData BaseData;

        public bool HasErrors
        {
            get { return BaseData.ContainsKey("error"); }
        }

        /// <summary>
        /// What failed, e.g. "error": "timeout" or "displayName": "TAKEN"; null when nothing did.
        /// </summary>
        public GSData Errors
        {
            get { return Child("error"); }
        }

        /// <summary>
        /// Data the service's own event handlers answer with; null when there is none.
        /// </summary>
        public GSData ScriptData
        {
            get { return Child("scriptData"); }
        }

        private GSData Child(string key)
        {
            object value;
            BaseData.BaseData.TryGetValue(key, out value);
            Dictionary<string, object> data = value as Dictionary<string, object>;
            return data == null ? null : new GSData(data);
        }
    }

    public class AuthenticationResponse : GSTypedResponse
    {
        /// <summary>
        /// The player's display name; blank for a player that never set one.
        /// </summary>
        public string DisplayName
        {
            get { return BaseData.GetString("displayName"); }
        }
    }

    public class ChangeUserDetailsResponse : GSTypedResponse
    {
    }

    public class LogEventResponse : GSTypedResponse
    {
    }

    public class LeaderboardDataResponse : GSTypedResponse
    {
        /// <summary>
        /// The entries, highest score first.
        /// </summary>
        public IEnumerable<LeaderboardData> Data
        {
            get
            {
                object value;
                BaseData.BaseData.TryGetValue("data", out value);
                List<LeaderboardData> entries = new List<LeaderboardData>();
                if (value is List<Dictionary<string, object>> rows)
                {
                    foreach (Dictionary<string, object> row in rows)
                    {
                        entries.Add(new LeaderboardData(row));
                    }
                }
                return entries;
            }
        }
    }

    /// <summary>
    /// One leaderboard entry.
    /// </summary>
    public class LeaderboardData
    {
        public readonly string UserName;
        public readonly long Rank;
        public readonly long Score;

        internal LeaderboardData(Dictionary<string, object> row)
        {
            UserName = (string)row["userName"];
            Rank = (long)row["rank"];
            Score = (long)row["score"];
        }
    }
}
