// Stand-in for the sound engine: Wwise's AkSoundEngine
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public static class AkSoundEngine
{
    static readonly Dictionary<uint, string> events = new();
    static readonly Dictionary<uint, GameObject> playing = new();
    static uint lastPlayingId;
    public static readonly List<(uint eventId, string name, GameObject go, uint playingId)> Posted = new();

    public static uint GetIDFromString(string name)
    {
        uint h = 2166136261;
        foreach (var b in Encoding.UTF8.GetBytes(name.ToLowerInvariant())) h = h * 16777619 ^ b;
        return h;
    }

    public static void LoadBank(byte[] bank)
    {
        foreach (var n in Encoding.UTF8.GetString(bank).Split('\n').Select(l => l.Trim().TrimStart('\uFEFF')).Where(l => l != "")) events[GetIDFromString(n)] = n;
    }

    public static uint PostEvent(uint eventId, GameObject go)
    {
        if (!events.TryGetValue(eventId, out var name)) return 0;
        // A posted event stays playing until StopPlayingID or its GameObject's destruction; in
        // Wwise it also ends when the sound finishes.
        playing[++lastPlayingId] = go;
        Posted.Add((eventId, name, go, lastPlayingId));
        return lastPlayingId;
    }

    public static void StopPlayingID(uint playingId) => playing.Remove(playingId);
    public static bool IsPlaying(uint playingId) => playing.TryGetValue(playingId, out var go) && (go is null || go);
    public static void Reset() { Posted.Clear(); playing.Clear(); }
}
