// Stand-in for Firebase Cloud Messaging (Firebase.Messaging). Not Firebase: a token is handed out on
// the first subscription to TokenReceived; subscribed topics are kept and logged; a test may deliver
// a message.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Messaging
{
    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }
        public string Token { get; }
    }
    public sealed class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
    }
    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message) { Message = message; }
        public FirebaseMessage Message { get; }
    }

    public static class FirebaseMessaging
    {
        public static readonly List<string> Topics = new List<string>();
        private static EventHandler<TokenReceivedEventArgs> _token;
        static FirebaseMessaging() { Engine.ResetHooks += () => { Topics.Clear(); _token = null; MessageReceived = null; }; }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add { _token += value; Deferred.Call(() => value(null, new TokenReceivedEventArgs("stand-in-token"))); }
            remove { _token -= value; }
        }
        public static EventHandler<MessageReceivedEventArgs> MessageReceived;
        public static void Subscribe(string topic) { Topics.Add(topic); Debug.Log("Firebase: subscribed to " + topic); }
        /// <summary>Test: a push arrives with these data.</summary>
        public static void Deliver(IDictionary<string, string> data) { MessageReceived?.Invoke(null, new MessageReceivedEventArgs(new FirebaseMessage { Data = data })); }
    }
}
