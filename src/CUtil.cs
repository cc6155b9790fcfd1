using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using UObject = UnityEngine.Object;

/// <summary>
/// Shared helpers: object tree and layer handling, number parsing, time and number texts.
/// </summary>
public static class CUtil
{
    // Layer numbers (0..31) of the scene's layers, and their masks.
    public const int UILayer_0_31 = 5;
    public const int GroundLayer_0_31 = 8;
    public const int ObstaclesLayer_0_31 = 9;
    public const int TrapLayer_0_31 = 10;
    public const int PlayerLayer_0_31 = 11;
    public const int WorldMapLayer_0_31 = 12;

    public const int GroundLayer = 1 << GroundLayer_0_31;
    public const int ObstaclesLayer = 1 << ObstaclesLayer_0_31;
    public const int TrapLayer = 1 << TrapLayer_0_31;
    public const int WorldMapLayer = 1 << WorldMapLayer_0_31;

    // Time zone of the server's clock (Beijing, UTC+8).
    const int ServerHoursFromUtc = 8;

    #region objects

    /// <summary>A new empty object under the parent, at its origin and in its layer.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        if (parent != null)
        {
            AddChild(parent.transform, go.transform, true);
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// Makes a copy of the prefab as a child of the parent, at the parent's origin and in its layer.
    /// Returns null when either is missing or the prefab is not a GameObject.
    /// </summary>
    public static GameObject AddChild(GameObject parent, UObject prefab)
    {
        if (parent == null || prefab == null)
        {
            return null;
        }

        GameObject go = UObject.Instantiate(prefab) as GameObject;
        if (go == null)
        {
            return null;
        }

        go.name = prefab.name;
        AddChild(parent.transform, go.transform, true);
        go.layer = parent.layer;
        return go;
    }

    /// <summary>
    /// Puts child under parent. bResetLocal places it at the parent's origin with no rotation and
    /// unit scale; otherwise its local position, rotation and scale are kept.
    /// </summary>
    public static void AddChild(Transform parent, Transform child, bool bResetLocal = false)
    {
        if (child == null)
        {
            return;
        }

        child.SetParent(parent, false);
        if (bResetLocal)
        {
            child.localPosition = Vector3.zero;
            child.localRotation = Quaternion.identity;
            child.localScale = Vector3.one;
        }
    }

    /// <summary>Destroys every child of the object (they leave the parent at once).</summary>
    public static void DeleteAllChildren(GameObject parent)
    {
        if (parent != null)
        {
            DeleteAllChildren(parent.transform);
        }
    }

    public static void DeleteAllChildren(Transform parent)
    {
        if (parent == null)
        {
            return;
        }

        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            Transform child = parent.GetChild(i);
            child.SetParent(null, false);
            UObject.Destroy(child.gameObject);
        }
    }

    /// <summary>Destroys the object (a GameObject, component or asset) when it exists.</summary>
    public static void Destroy(UObject obj)
    {
        if (obj != null)
        {
            UObject.Destroy(obj);
        }
    }

    /// <summary>The first object named strName below root (all levels when bRecursive).</summary>
    public static GameObject FindInChildren(GameObject root, string strName, bool bRecursive)
    {
        if (root == null)
        {
            return null;
        }

        Transform trans = root.transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            Transform child = trans.GetChild(i);
            if (child.name == strName)
            {
                return child.gameObject;
            }
        }

        if (bRecursive)
        {
            for (int i = 0; i < trans.childCount; i++)
            {
                GameObject found = FindInChildren(trans.GetChild(i).gameObject, strName, true);
                if (found != null)
                {
                    return found;
                }
            }
        }
        return null;
    }

    public static void SetLayerRecursively(GameObject go, int iLayer)
    {
        if (go == null)
        {
            return;
        }

        go.layer = iLayer;
        Transform trans = go.transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            SetLayerRecursively(trans.GetChild(i).gameObject, iLayer);
        }
    }

    /// <summary>As SetLayerRecursively, but particle objects and what is below them keep their layer.</summary>
    public static void SetLayerRecursivelyExceptParticles(GameObject go, int iLayer)
    {
        if (go == null || go.GetComponent<ParticleSystem>() != null)
        {
            return;
        }

        go.layer = iLayer;
        Transform trans = go.transform;
        for (int i = 0; i < trans.childCount; i++)
        {
            SetLayerRecursivelyExceptParticles(trans.GetChild(i).gameObject, iLayer);
        }
    }

    /// <summary>Bounds of every renderer of the object and its children; empty when there is none.</summary>
    public static Bounds CaculateBounds(GameObject go)
    {
        Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
        if (go == null)
        {
            return bounds;
        }

        bool bFirst = true;
        foreach (Renderer renderer in go.GetComponentsInChildren<Renderer>())
        {
            if (bFirst)
            {
                bounds = renderer.bounds;
                bFirst = false;
            }
            else
            {
                bounds.Encapsulate(renderer.bounds);
            }
        }
        return bounds;
    }

    /// <summary>
    /// Dynamic fonts lose glyphs when their texture is rebuilt; the stand-in draws no glyphs, so
    /// there is nothing to restore.
    /// </summary>
    public static void FixBrokenWord(Font font)
    {
    }

    #endregion

    #region numbers

    /// <summary>The whole number in the text, or 0 when it is not one.</summary>
    public static int ParseInt(string text)
    {
        int value;
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    /// <summary>The number in the text, or 0 when it is not one.</summary>
    public static float ParseFloat(string text)
    {
        float value;
        return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }

    /// <summary>Whether any bit of flag is set in mask.</summary>
    public static bool IsBitSet(long mask, long flag)
    {
        return (mask & flag) != 0;
    }

    /// <summary>Where value lies between min and max, as 0..1.</summary>
    public static float ConvertAndClamp01(float value, float min, float max)
    {
        if (max <= min)
        {
            return value <= min ? 0f : 1f;
        }

        return Mathf.Clamp01((value - min) / (max - min));
    }

    /// <summary>Pages needed to show iCount entries iPerPage at a time (0 for none).</summary>
    public static int GetMaxPage(int iCount, int iPerPage)
    {
        if (iCount <= 0 || iPerPage <= 0)
        {
            return 0;
        }

        return (iCount + iPerPage - 1) / iPerPage;
    }

    /// <summary>Whether (x2, y2) lies within iRadius of (x1, y1).</summary>
    public static bool CheckRoundIn(int x1, int y1, int x2, int y2, int iRadius)
    {
        long dx = x2 - x1;
        long dy = y2 - y1;
        return dx * dx + dy * dy <= (long)iRadius * iRadius;
    }

    /// <summary>
    /// The point at fraction t of the circular arc from vFrom to vTo (in the x-y plane) whose
    /// angle is fAngle degrees; the sign of the angle picks the side the arc bulges to.
    /// </summary>
    public static Vector3 GetRddionLerpPostion(Vector3 vFrom, Vector3 vTo, float t, float fAngle)
    {
        float theta = Mathf.Abs(fAngle) * Mathf.Deg2Rad;
        Vector2 a = new Vector2(vFrom.x, vFrom.y);
        Vector2 b = new Vector2(vTo.x, vTo.y);
        Vector2 chord = b - a;
        float len = chord.magnitude;
        float z = Mathf.Lerp(vFrom.z, vTo.z, t);
        if (len < 1e-5f || theta < 1e-3f || theta >= Mathf.PI * 2f - 1e-3f)
        {
            Vector2 p = Vector2.Lerp(a, b, t);
            return new Vector3(p.x, p.y, z);
        }

        float radius = len / (2f * Mathf.Sin(theta * 0.5f));
        Vector2 normal = new Vector2(-chord.y, chord.x) / len;
        float side = fAngle >= 0f ? 1f : -1f;
        Vector2 center = (a + b) * 0.5f + normal * side * radius * Mathf.Cos(theta * 0.5f);

        float startAngle = Mathf.Atan2(a.y - center.y, a.x - center.x);
        float endAngle = Mathf.Atan2(b.y - center.y, b.x - center.x);
        float sweep = endAngle - startAngle;
        while (sweep > Mathf.PI) sweep -= Mathf.PI * 2f;
        while (sweep < -Mathf.PI) sweep += Mathf.PI * 2f;
        if (Mathf.Abs(Mathf.Abs(sweep) - theta) > 1e-3f)
        {
            // the arc is the longer way round
            sweep = sweep > 0 ? sweep - Mathf.PI * 2f : sweep + Mathf.PI * 2f;
        }

        float angle = startAngle + sweep * t;
        return new Vector3(center.x + radius * Mathf.Cos(angle), center.y + radius * Mathf.Sin(angle), z);
    }

    #endregion

    #region texts

    /// <summary>Lower-case hex MD5 of the UTF-8 text.</summary>
    public static string Md5(string text)
    {
        byte[] hash;
        using (MD5 md5 = MD5.Create())
        {
            hash = md5.ComputeHash(Encoding.UTF8.GetBytes(text ?? string.Empty));
        }

        StringBuilder sb = new StringBuilder(hash.Length * 2);
        foreach (byte b in hash)
        {
            sb.Append(b.ToString("x2"));
        }
        return sb.ToString();
    }

    /// <summary>Bytes the text takes in a packet (UTF-8, as CG_CmdPacket writes strings).</summary>
    public static int GetServerEncodingLength(string text)
    {
        return string.IsNullOrEmpty(text) ? 0 : Encoding.UTF8.GetByteCount(text);
    }

    /// <summary>The url with a random query value added, so no cache answers it.</summary>
    public static string UrlWithRandomSeed(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return url;
        }

        string seed = UnityEngine.Random.Range(0, int.MaxValue).ToString(CultureInfo.InvariantCulture);
        return string.Format("{0}{1}r={2}", url, url.IndexOf('?') >= 0 ? "&" : "?", seed);
    }

    /// <summary>
    /// A count of seconds as "hh:mm:ss"; without bShowHour the hours are left out while zero
    /// ("mm:ss"). Negative counts read as 0.
    /// </summary>
    public static string GetFromTimeNum(int iSeconds, bool bShowHour = true)
    {
        iSeconds = Math.Max(0, iSeconds);
        int hours = iSeconds / 3600;
        int minutes = iSeconds % 3600 / 60;
        int seconds = iSeconds % 60;
        if (!bShowHour && hours == 0)
        {
            return string.Format("{0:D2}:{1:D2}", minutes, seconds);
        }
        return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
    }

    /// <summary>
    /// A count of seconds in Chinese units from the largest one present, e.g. "2小时0分4秒"; without
    /// bShowZero every zero unit is left out ("2小时4秒"). No time at all reads "0秒".
    /// </summary>
    public static string GetChineseTime(int iSeconds, bool bShowZero = true)
    {
        iSeconds = Math.Max(0, iSeconds);
        int[] values = { iSeconds / 86400, iSeconds % 86400 / 3600, iSeconds % 3600 / 60, iSeconds % 60 };
        string[] units = { "天", "小时", "分", "秒" };
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < values.Length; i++)
        {
            // leading zero units never show; later ones only with bShowZero
            if (values[i] == 0 && (sb.Length == 0 || !bShowZero))
            {
                continue;
            }
            sb.Append(values[i]).Append(units[i]);
        }
        return sb.Length > 0 ? sb.ToString() : "0" + units[units.Length - 1];
    }

    /// <summary>A server time (seconds since 1970 UTC) as the server's date and time, "yyyy-MM-dd HH:mm".</summary>
    public static string GetStringSystemTime(int iTime)
    {
        DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(iTime).AddHours(ServerHoursFromUtc);
        return dt.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Seconds left until the next midnight, by the server's clock when bServerTime (and the game
    /// knows it), else by this machine's.
    /// </summary>
    public static int GetDistanceZeroTime(bool bServerTime)
    {
        DateTime now = DateTime.Now;
        CGameWorld app = CGameWorld.GetApp();
        if (bServerTime && app != null && app.serverTime > 0)
        {
            now = app.GetServerTime();
        }

        return (int)(now.Date.AddDays(1) - now).TotalSeconds;
    }

    /// <summary>The number in Chinese numerals, e.g. 3 "三", 12 "十二", 40 "四十" (0..99; others as digits).</summary>
    public static string GetChineseNumber(int iNum)
    {
        const string digits = "零一二三四五六七八九";
        if (iNum < 0 || iNum > 99)
        {
            return iNum.ToString(CultureInfo.InvariantCulture);
        }
        if (iNum < 10)
        {
            return digits[iNum].ToString();
        }

        int tens = iNum / 10;
        int ones = iNum % 10;
        StringBuilder sb = new StringBuilder();
        if (tens > 1)
        {
            sb.Append(digits[tens]);
        }
        sb.Append('十');
        if (ones > 0)
        {
            sb.Append(digits[ones]);
        }
        return sb.ToString();
    }

    #endregion
}
