// Stands in for the GameSparks SDK (namespace GameSparks.Api.Requests): the requests the game sends.
// Each one is a keyed message that GSServer, the stand-in service, answers on a later frame.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;

namespace GameSparks.Api.Requests
{
    /// <summary>
    /// A request: its setters fill the message; Send passes the answer to the callback a few frames later.
    /// </summary>
    public abstract class GSTypedRequest<TRequest, TResponse>
        where TRequest : GSTypedRequest<TRequest, TResponse>
        where TResponse : GSTypedResponse, new()
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        protected GSTypedRequest(string requestClass)
        {
            _data["@class"] = requestClass;
        }

        protected TRequest Set(string key, object value)
        {
            _data[key] = value;
            return (TRequest)this;
        }

        public void Send(Action<TResponse> callback)
        {
            GSRunner.Post(() =>
            {
                _data["playerId"] = GS.PlayerId;
                Dictionary<string, object> answer = GSServer.Handle(_data);
                object userId;
                if (answer.TryGetValue("userId", out userId))
                {
                    GS.PlayerId = (string)userId;
                }
                TResponse response = new TResponse();
                response.BaseData = new GSData(answer);
                if (callback != null)
                {
                    callback(response);
                }
            });
        }
    }

    /// <summary>
    /// Signs in the player of a device, making a new player for a device the service doesn't know.
    /// </summary>
    public class DeviceAuthenticationRequest : GSTypedRequest<DeviceAuthenticationRequest, AuthenticationResponse>
    {
        public DeviceAuthenticationRequest() : base("DeviceAuthenticationRequest")
        {
        }

        public DeviceAuthenticationRequest SetDeviceId(string deviceId)
        {
            return Set("deviceId", deviceId);
        }

        public DeviceAuthenticationRequest SetScriptData(GSRequestData scriptData)
        {
            return Set("scriptData", scriptData);
        }
    }

    /// <summary>
    /// Changes the signed-in player's details.
    /// </summary>
    public class ChangeUserDetailsRequest : GSTypedRequest<ChangeUserDetailsRequest, ChangeUserDetailsResponse>
    {
        public ChangeUserDetailsRequest() : base("ChangeUserDetailsRequest")
        {
        }

        public ChangeUserDetailsRequest SetDisplayName(string displayName)
        {
            return Set("displayName", displayName);
        }
    }

    /// <summary>
    /// Runs one of the service's event handlers, named by its event key, with attributes.
    /// </summary>
    public class LogEventRequest : GSTypedRequest<LogEventRequest, LogEventResponse>
    {
        private readonly Dictionary<string, object> _attributes = new Dictionary<string, object>();

        public LogEventRequest() : base("LogEventRequest")
        {
            Set("attributes", _attributes);
        }

        public LogEventRequest SetEventKey(string eventKey)
        {
            return Set("eventKey", eventKey);
        }

        public LogEventRequest SetEventAttribute(string name, string value)
        {
            _attributes[name] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string name, long value)
        {
            _attributes[name] = value;
            return this;
        }
    }

    /// <summary>
    /// Reads a leaderboard's entries.
    /// </summary>
    public class LeaderboardDataRequest : GSTypedRequest<LeaderboardDataRequest, LeaderboardDataResponse>
    {
        public LeaderboardDataRequest() : base("LeaderboardDataRequest")
        {
        }

        public LeaderboardDataRequest SetLeaderboardShortCode(string shortCode)
        {
            return Set("leaderboardShortCode", shortCode);
        }
    }
}
