// Stand-in of MiniJSON (the small JSON helper shipped with Unity plug-ins), in the form the game
// calls: MiniJSON.jsonEncode. Written from that call only: a real JSON writer for tables, lists,
// strings, numbers, booleans and null.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

/// <summary>Turns objects into JSON text.</summary>
public class MiniJSON
{
    /// <summary>
    /// JSON text of the value: IDictionary as an object, IList (or any IEnumerable but a string) as
    /// an array, numbers, strings, booleans, null; anything else as its string. Null for a key that isn't a string.
    /// </summary>
    public static string jsonEncode(object json)
    {
        StringBuilder sb = new StringBuilder();
        return Write(json, sb) ? sb.ToString() : null;
    }

    static bool Write(object value, StringBuilder sb)
    {
        if (value == null)
        {
            sb.Append("null");
            return true;
        }
        if (value is string)
        {
            WriteString((string)value, sb);
            return true;
        }
        if (value is char)
        {
            WriteString(value.ToString(), sb);
            return true;
        }
        if (value is bool)
        {
            sb.Append((bool)value ? "true" : "false");
            return true;
        }
        if (value is IDictionary)
        {
            IDictionary dict = (IDictionary)value;
            sb.Append('{');
            bool first = true;
            foreach (DictionaryEntry e in dict)
            {
                string key = e.Key as string;
                if (key == null)
                {
                    return false;
                }
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                WriteString(key, sb);
                sb.Append(':');
                if (!Write(e.Value, sb))
                {
                    return false;
                }
            }
            sb.Append('}');
            return true;
        }
        if (value is IEnumerable)
        {
            sb.Append('[');
            bool first = true;
            foreach (object item in (IEnumerable)value)
            {
                if (!first)
                {
                    sb.Append(',');
                }
                first = false;
                if (!Write(item, sb))
                {
                    return false;
                }
            }
            sb.Append(']');
            return true;
        }
        if (value is float || value is double || value is decimal)
        {
            double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
            sb.Append(double.IsNaN(d) || double.IsInfinity(d) ? "null" : d.ToString("R", CultureInfo.InvariantCulture));
            return true;
        }
        if (value is IConvertible && value.GetType().IsPrimitive)
        {
            sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            return true;
        }
        if (value is Enum)
        {
            sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));
            return true;
        }
        WriteString(value.ToString(), sb);
        return true;
    }

    static void WriteString(string s, StringBuilder sb)
    {
        sb.Append('"');
        foreach (char c in s)
        {
            switch (c)
            {
                case '"': sb.Append("\\\""); break;
                case '\\': sb.Append("\\\\"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                default:
                    if (c < ' ')
                    {
                        sb.Append("\\u").Append(((int)c).ToString("x4"));
                    }
                    else
                    {
                        sb.Append(c);
                    }
                    break;
            }
        }
        sb.Append('"');
    }
}
