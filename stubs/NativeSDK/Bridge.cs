// Stand-in for the device's native SDK (ads, billing, sign-in, analytics): rewards an ad, leaves purchases unpaid.
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;

namespace NativeSDK
{
    /// <summary>
    /// The device end of the game's SDK messages (JSON with a "type"). A rewarded-ad request (1301) is
    /// answered with its reward. A purchase (1000) stays pending and unpaid unless a test's own call
    /// approves it. Nothing else is answered: no store prices, sign-in, KTplay or system info. Replies
    /// reach the game on a frame after the one they were sent in.
    /// </summary>
    public static class Bridge
    {
        /// <summary>Order ids of purchases asked for and not paid.</summary>
        public static readonly List<string> PendingOrders = new List<string>();

        /// <summary>Replies with the frame they were made in.</summary>
        private static readonly List<KeyValuePair<int, string>> sReplies = new List<KeyValuePair<int, string>>();

        public static void Send(string json)
        {
            JsonNode message = JsonNode.Parse(json);
            switch ((string)message["type"])
            {
                case "1000":
                    PendingOrders.Add((string)message["orderID"]);
                    break;
                case "1301":
                    _Reply(new JsonObject { ["type"] = "1301", ["rewardName"] = "video" });
                    break;
            }
        }

        /// <summary>Pays a pending order (for tests only): the store's paid reply follows.</summary>
        public static void Approve(string orderID)
        {
            if (PendingOrders.Remove(orderID))
            {
                _Reply(new JsonObject { ["type"] = "1000", ["orderID"] = orderID, ["billNu"] = "bill_" + orderID });
            }
        }

        /// <summary>Hands each reply made before this frame to receive, oldest first.</summary>
        public static void Deliver(Action<string> receive)
        {
            while (sReplies.Count > 0 && sReplies[0].Key < Time.frameCount)
            {
                string reply = sReplies[0].Value;
                sReplies.RemoveAt(0);
                receive(reply);
            }
        }

        private static void _Reply(JsonObject reply)
        {
            sReplies.Add(new KeyValuePair<int, string>(Time.frameCount, reply.ToJsonString()));
        }
    }
}
