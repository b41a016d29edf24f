// Stands in for the GameSparks SDK (namespace GameSparks.Core): the connection state, the data that
// requests and responses carry, and the frame runner that brings answers back as over a network.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace GameSparks.Core
{
    /// <summary>
    /// The SDK's entry point. Available is false while the service can't be reached.
    /// </summary>
    public static class GS
    {
        public static bool Available
        {
            get { return !GSServer.Offline; }
        }

        /// <summary>
        /// The player the last successful authentication returned; later requests act for it.
        /// </summary>
        internal static string PlayerId;
    }

    /// <summary>
    /// Keyed data, as the service sends it.
    /// </summary>
    public class GSData
    {
        internal readonly Dictionary<string, object> BaseData;

        public GSData() : this(null)
        {
        }

        internal GSData(Dictionary<string, object> data)
        {
            BaseData = data ?? new Dictionary<string, object>();
        }

        public bool ContainsKey(string key)
        {
            return BaseData.ContainsKey(key);
        }

        /// <summary>
        /// The value as text, or null when the key is missing.
        /// </summary>
        public string GetString(string key)
        {
            object value;
            return BaseData.TryGetValue(key, out value) && value != null ? Convert.ToString(value) : null;
        }

        public string JSON
        {
            get { return JsonSerializer.Serialize(BaseData); }
        }
    }

    /// <summary>
    /// Keyed data a request sends (its script data).
    /// </summary>
    public class GSRequestData : GSData
    {
        public GSRequestData AddString(string key, string value)
        {
            BaseData[key] = value;
            return this;
        }
    }

    /// <summary>
    /// Hidden object whose Update delivers answers a few frames after their request was sent. Frames
    /// are counted, not seconds, so answers come while Time.timeScale is 0 too.
    /// </summary>
    internal class GSRunner : MonoBehaviour
    {
        private const int AnswerDelayFrames = 2;

        private static GSRunner _instance;
        private readonly List<KeyValuePair<int, Action>> _pending = new List<KeyValuePair<int, Action>>();

        internal static void Post(Action answer)
        {
            if (_instance == null)
            {
                GameObject runner = new GameObject("GameSparks");
                runner.hideFlags = HideFlags.HideAndDontSave;
                _instance = runner.AddComponent<GSRunner>();
            }
            _instance._pending.Add(new KeyValuePair<int, Action>(AnswerDelayFrames, answer));
        }

        private void Update()
        {
            List<Action> due = new List<Action>();
            for (int i = 0; i < _pending.Count; i++)
            {
                int framesLeft = _pending[i].Key - 1;
                if (framesLeft <= 0)
                {
                    due.Add(_pending[i].Value);
                    _pending.RemoveAt(i--);
                }
                else
                {
                    _pending[i] = new KeyValuePair<int, Action>(framesLeft, _pending[i].Value);
                }
            }
            // Answers run after the queue is updated, so a callback may send a new request.
            foreach (Action answer in due)
            {
                answer();
            }
        }
    }
}
