// Stand-in for the analytics SDKs (GameAnalytics, Mixpanel, Tenjin): they log what they are given
// with Debug.Log and do nothing else.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus { Start, Complete }

    public static class GameAnalytics
    {
        /// <summary>
        /// Design and progression events are only written to the Unity log here, while the real
        /// GameAnalytics SDK queues them to be sent.
        /// </summary>
        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics: design event " + eventName + " = " + eventValue.ToString(CultureInfo.InvariantCulture));
        }

        public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
        {
            Debug.Log("GameAnalytics: progression " + status + " " + progression01 + ":" + progression02 + ":" + progression03 + " score " + score);
        }
    }
}

namespace mixpanel
{
    // A property value: a number, string or bool, or an object of named values.
    public class Value
    {
        readonly object value;
        readonly Dictionary<string, Value> fields = new Dictionary<string, Value>();

        public Value() { }
        Value(object value) { this.value = value; }

        public Value this[string key]
        {
            get { return fields[key]; }
            set { fields[key] = value; }
        }

        public static implicit operator Value(string v) { return new Value(v); }
        public static implicit operator Value(bool v) { return new Value(v); }
        public static implicit operator Value(int v) { return new Value(v); }
        public static implicit operator Value(float v) { return new Value(v); }
        public static implicit operator Value(double v) { return new Value(v); }

        public override string ToString()
        {
            if (value != null) return System.Convert.ToString(value, CultureInfo.InvariantCulture);
            return "{" + string.Join(", ", fields.Select(f => f.Key + ": " + f.Value)) + "}";
        }
    }

    /// <summary>
    /// Register, Track and the people calls only log here. Nothing is stored or sent to Mixpanel.
    /// </summary>
    public static class Mixpanel
    {
        public class People
        {
            public void Set(string property, Value to) { Debug.Log("Mixpanel: people set " + property + " = " + to); }
            public void Increment(string property, Value by) { Debug.Log("Mixpanel: people increment " + property + " by " + by); }
            public void TrackCharge(double amount, Value properties) { Debug.Log("Mixpanel: people charge " + amount.ToString(CultureInfo.InvariantCulture) + " " + properties); }
        }

        public static readonly People people = new People();

        public static void Register(string key, Value value) { Debug.Log("Mixpanel: register " + key + " = " + value); }
        public static void Track(string eventName) { Debug.Log("Mixpanel: track " + eventName); }
        public static void Track(string eventName, Value properties) { Debug.Log("Mixpanel: track " + eventName + " " + properties); }
    }
}

public class BaseTenjin
{
    readonly string apiKey;
    internal BaseTenjin(string apiKey) { this.apiKey = apiKey; }

    public void Connect() { Debug.Log("Tenjin: connect (" + apiKey + ")"); }
    public void SendEvent(string eventName) { Debug.Log("Tenjin: event " + eventName); }

    /// <summary>
    /// The transaction id, receipt and signature are ignored and nothing is sent. The real Tenjin
    /// SDK reports the purchase, receipt included.
    /// </summary>
    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        Debug.Log("Tenjin: transaction " + productId + " x" + quantity + " at " + unitPrice.ToString(CultureInfo.InvariantCulture) + " " + currencyCode);
    }
}

public static class Tenjin
{
    public static BaseTenjin getInstance(string apiKey) { return new BaseTenjin(apiKey); }
}
