/// <summary>
/// Writes the rich text markup IcRichText shows: "#cNN" starts the palette colour NN
/// (IcColorDB), "/c" ends it; "#uNN" ... "/u" underlines a link, "#fN" is face symbol N.
/// </summary>
public static class IcRichTextUtil
{
    public static string ColorFormat(int iColor)
    {
        return string.Format("#c{0:D2}", iColor);
    }

    public static string ColorString(int iColor, string text)
    {
        return ColorFormat(iColor) + text + "/c";
    }
}
