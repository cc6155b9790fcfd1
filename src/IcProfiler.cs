using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Times named sections of the frame (StartProfile / EndProfile pairs) and keeps, per name, the
/// number of runs and the total time. Profiling is on after InitializeFastProfile.
/// </summary>
public static class IcProfiler
{
    class Entry
    {
        public Stopwatch watch = new Stopwatch();
        public int count;
    }

    static Dictionary<string, Entry> s_entries;

    public static void InitializeFastProfile()
    {
        s_entries = new Dictionary<string, Entry>();
    }

    public static void StartProfile(string strName)
    {
        if (s_entries == null)
        {
            return;
        }

        Entry entry;
        if (!s_entries.TryGetValue(strName, out entry))
        {
            entry = new Entry();
            s_entries[strName] = entry;
        }
        entry.watch.Start();
    }

    public static void EndProfile(string strName)
    {
        Entry entry;
        if (s_entries == null || !s_entries.TryGetValue(strName, out entry) || !entry.watch.IsRunning)
        {
            return;
        }

        entry.watch.Stop();
        entry.count++;
    }
}
