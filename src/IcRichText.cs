using System.Text;
using UnityEngine;

/// <summary>
/// A label that shows the game's rich text markup (IcRichTextUtil): palette colours become label
/// colour tags, link underlines show as plain text, and a face symbol (a sprite of the atlas, which
/// the stand-in does not draw) shows as its sprite's name in parentheses.
/// </summary>
public class IcRichText : MonoBehaviour
{
    public UILabel label;
    public UIAtlas atlas;
    /// <summary>Whether links in the text answer clicks.</summary>
    public bool enableClick = true;
    /// <summary>Height of one line, in pixels.</summary>
    public int fontSize = 20;
    /// <summary>Widest a line may be, in pixels (0: no limit).</summary>
    public int maxLineWidth;

    string m_text = string.Empty;

    public string text
    {
        get { return m_text; }
        set
        {
            m_text = value ?? string.Empty;
            if (label != null)
            {
                label.text = ToLabelText(m_text);
            }
        }
    }

    public UIWidget.Pivot pivot
    {
        get { return label != null ? label.pivot : UIWidget.Pivot.Center; }
        set
        {
            if (label != null)
            {
                label.pivot = value;
            }
        }
    }

    /// <summary>Printed size of the text in the parent's units.</summary>
    public Vector2 size
    {
        get
        {
            if (label == null)
            {
                return Vector2.zero;
            }

            Vector2 rel = label.relativeSize;
            Vector3 scale = label.cachedTransform.localScale;
            return new Vector2(rel.x * scale.x, rel.y * scale.y);
        }
    }

    /// <summary>Turns the markup into label text: "#cNN" to "[rrggbb]", "/c" to "[-]", "#fNN" to "(fNN)".</summary>
    public static string ToLabelText(string markup)
    {
        StringBuilder sb = new StringBuilder(markup.Length);
        int i = 0;
        while (i < markup.Length)
        {
            char c = markup[i];
            char next = i + 1 < markup.Length ? markup[i + 1] : '\0';
            if (c == '#' && (next == 'c' || next == 'u' || next == 'f'))
            {
                int start = i + 2;
                int end = start;
                while (end < markup.Length && end < start + 2 && char.IsDigit(markup[end]))
                {
                    end++;
                }
                if (end > start)
                {
                    if (next == 'c')
                    {
                        int index = int.Parse(markup.Substring(start, end - start));
                        sb.Append('[').Append(IcColorDB.ToHex(IcColorDB.GetPaletteColor(index))).Append(']');
                    }
                    else if (next == 'f')
                    {
                        sb.Append("(f").Append(markup, start, end - start).Append(')');
                    }
                    i = end;
                    continue;
                }
            }
            else if (c == '/' && next == 'c')
            {
                sb.Append("[-]");
                i += 2;
                continue;
            }
            else if (c == '/' && next == 'u')
            {
                i += 2;
                continue;
            }

            sb.Append(c);
            i++;
        }
        return sb.ToString();
    }
}
