// Stand-in for the Wwise sound engine: events that are posted, and the sound engine's real-time
// parameters (the buses' volumes). Nothing is played.
using System.Collections.Generic;
using UnityEngine;

namespace AK.Wwise
{
    public sealed class Event
    {
        public string Name { get; set; }
        public int PostCount { get; private set; }

        public uint Post(GameObject p_gameObject)
        {
            PostCount++;
            return (uint)PostCount;
        }
    }
}

public static class AkSoundEngine
{
    private static readonly Dictionary<string, float> _rtpcValues = new Dictionary<string, float>();

    public static void SetRTPCValue(string p_name, float p_value) => _rtpcValues[p_name] = p_value;

    public static float GetRTPCValue(string p_name) => _rtpcValues.TryGetValue(p_name, out float l_value) ? l_value : 0;
}
