using UnityEngine;
using System.Collections.Generic;
using System.Text.Json;

/// <summary>
/// Base of the structures read from a JSON description: reads named children and tells whether
/// the result can be used.
/// </summary>
public abstract class JSONBuilder
{
    private string name;
    private string url;

    protected JSONBuilder(string p_name, string p_url)
    {
        name = p_name;
        url = p_url;
    }

    /// <summary>
    /// False, with a null child, when p_o is not an object or has no child p_childName.
    /// </summary>
    protected bool getChild(JSONObject p_o, string p_childName, out JSONObject p_child)
    {
        JsonElement child;
        p_child = null;
        if (p_o != null && p_o.element.ValueKind == JsonValueKind.Object && p_o.element.TryGetProperty(p_childName, out child))
        {
            p_child = new JSONObject(child);
        }
        return p_child != null;
    }

    /// <summary>
    /// False, with p_value left null, when the child is missing or not a string.
    /// </summary>
    protected bool getChildString(JSONObject p_o, string p_childName, out string p_value)
    {
        JSONObject child;
        p_value = null;
        if (getChild(p_o, p_childName, out child) && child.element.ValueKind == JsonValueKind.String)
        {
            p_value = child.element.GetString();
        }
        return p_value != null;
    }

    /// <summary>
    /// False, with p_value 0, when the child is missing or not a whole number.
    /// </summary>
    protected bool getChildInt(JSONObject p_o, string p_childName, out int p_value)
    {
        JSONObject child;
        p_value = 0;
        return getChild(p_o, p_childName, out child) && child.element.ValueKind == JsonValueKind.Number && child.element.TryGetInt32(out p_value);
    }

    /// <summary>
    /// False, with p_value 0, when the child is missing or not a number.
    /// </summary>
    protected bool getChildFloat(JSONObject p_o, string p_childName, out float p_value)
    {
        JSONObject child;
        p_value = 0;
        return getChild(p_o, p_childName, out child) && child.element.ValueKind == JsonValueKind.Number && child.element.TryGetSingle(out p_value);
    }

    /// <summary>
    /// The items of p_o, which must be an array; p_arrayName only names it in the error log.
    /// </summary>
    protected bool getArray(JSONObject p_o, string p_arrayName, out List<JSONObject> p_array)
    {
        p_array = null;
        if (p_o == null || p_o.getArray(out p_array) == false)
        {
            logParseError(p_arrayName + " should be an array");
            return false;
        }
        return true;
    }

    protected void logParseError(string p_error)
    {
        Debug.LogError(name + " (" + url + "): " + p_error);
    }

    public bool isValid()
    {
        bool valid = OnIsValid();
        if (valid == false)
        {
            logParseError("required fields are missing or wrong");
        }
        return valid;
    }

    protected abstract bool OnIsValid();
}
