using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The named interface sounds (e.g. "closewin", "qiang01") and the clip file of each, from the
/// audio table.
/// </summary>
public static class IcAudioData
{
    private const string AUDIO_PATH = "otherdata/attrres/audio";
    private const string SOUND_FOLDER = "syncLoad/audio/sound/";

    private static Dictionary<string, string> s_paths = new Dictionary<string, string>();

    /// <summary>
    /// Rows: sound name, clip file under the sound folder.
    /// </summary>
    public static bool LoadAll()
    {
        s_paths.Clear();
        IcCSVFile csv = CGameWorld.GetResources().GetCSVFile(AUDIO_PATH);
        if (csv == null || !csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int count = 0;
        if (!csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        for (int i = 0; i < count; ++i)
        {
            string name, file;
            if (!csv.TextGetString(out name, IcCSVFile.NEXTWORD) || !csv.TextGetString(out file, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            s_paths[name] = file;
            csv.NextLine();
        }
        return true;
    }

    /// <summary>
    /// The clip of a named sound; null when unknown.
    /// </summary>
    public static AudioClip Query(string name)
    {
        string file;
        if (name == null || !s_paths.TryGetValue(name, out file))
        {
            return null;
        }
        return CGameWorld.GetResources().GetAudioClip(SOUND_FOLDER + file);
    }
}
