using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Data a map places with an entity (by its handle id): what kind of entity it is, its role
/// type, and named values such as "slowMotion" or "climbHeight".
/// </summary>
public class IcEntityData
{
    public int handleId;
    public eEntityType entityType;
    public int roleTypeId;

    private Dictionary<string, string> m_values = new Dictionary<string, string>();

    public void SetData(string key, string value)
    {
        m_values[key] = value;
    }

    /// <summary>
    /// Null when the entity has no such value.
    /// </summary>
    public string GetData(string key)
    {
        string value;
        return key != null && m_values.TryGetValue(key, out value) ? value : null;
    }

    public int GetInt(string key)
    {
        int value;
        return int.TryParse(GetData(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
    }

    public float GetFloat(string key)
    {
        float value;
        return float.TryParse(GetData(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }
}
