using UnityEngine;

/// <summary>
/// The game's colours: named colours for widgets, and a small palette whose indices (WHITE, RED,
/// ...) rich text names as "#cNN" (see IcRichTextUtil).
/// </summary>
public static class IcColorDB
{
    // palette indices
    public const int WHITE = 0;
    public const int RED = 1;
    public const int GREEN = 2;
    public const int BLUE = 3;
    public const int YELLOW = 4;
    public const int ORANGE = 5;

    public static readonly Color white = GetColor(255, 255, 255, 255);
    public static readonly Color red = GetColor(255, 0, 0, 255);
    public static readonly Color red2 = GetColor(255, 72, 72, 255);
    public static readonly Color green = GetColor(0, 255, 0, 255);
    public static readonly Color yellow = GetColor(255, 255, 0, 255);
    public static readonly Color orange = GetColor(255, 165, 0, 255);
    public static readonly Color golden = GetColor(255, 215, 0, 255);
    public static readonly Color purple = GetColor(190, 60, 255, 255);
    public static readonly Color gray = GetColor(128, 128, 128, 255);

    static readonly Color[] s_palette =
    {
        white,
        red,
        green,
        GetColor(0, 160, 255, 255),
        yellow,
        orange,
    };

    /// <summary>A colour from 0..255 components (opaque unless a is given).</summary>
    public static Color GetColor(int r, int g, int b, int a = 255)
    {
        return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
    }

    /// <summary>The palette colour of an index (white for an unknown one).</summary>
    public static Color GetPaletteColor(int index)
    {
        return index >= 0 && index < s_palette.Length ? s_palette[index] : white;
    }

    /// <summary>The text in a label colour tag, e.g. "[ff0000]text[-]".</summary>
    public static string GetColorFormatStr(Color color, string text)
    {
        return string.Format("[{0}]{1}[-]", ToHex(color), text);
    }

    /// <summary>"rrggbb" of the colour.</summary>
    public static string ToHex(Color color)
    {
        int r = Mathf.Clamp(Mathf.RoundToInt(color.r * 255f), 0, 255);
        int g = Mathf.Clamp(Mathf.RoundToInt(color.g * 255f), 0, 255);
        int b = Mathf.Clamp(Mathf.RoundToInt(color.b * 255f), 0, 255);
        return string.Format("{0:x2}{1:x2}{2:x2}", r, g, b);
    }
}
