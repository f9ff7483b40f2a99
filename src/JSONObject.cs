using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// A node of a parsed JSON text.
/// </summary>
public class JSONObject
{
    public JsonElement element
    {
        get;
        private set;
    }

    public JSONObject()
    {
    }

    public JSONObject(JsonElement p_element)
    {
        element = p_element;
    }

    /// <summary>
    /// Throws when the text is not JSON.
    /// </summary>
    public void BuildFromString(string p_text)
    {
        using (JsonDocument document = JsonDocument.Parse(p_text))
        {
            element = document.RootElement.Clone();
        }
    }

    /// <summary>
    /// False, with a null list, when this node is not an array.
    /// </summary>
    public bool getArray(out List<JSONObject> p_array)
    {
        p_array = null;
        if (element.ValueKind != JsonValueKind.Array)
        {
            return false;
        }
        p_array = new List<JSONObject>();
        foreach (JsonElement item in element.EnumerateArray())
        {
            p_array.Add(new JSONObject(item));
        }
        return true;
    }

    public override string ToString()
    {
        return element.ValueKind == JsonValueKind.Undefined ? string.Empty : element.GetRawText();
    }
}
