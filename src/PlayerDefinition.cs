using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// One player: name, email, country, the key the statistics server gave it and whether the server
/// holds its latest name and photo. Stored as one line, the fields separated by
/// GlobalUtils.INNER_STRING_SEPARATOR.
/// </summary>
public class PlayerDefinition
{
    /// <summary>
    /// 2 to 20 letters, digits, '_', '-' or '.'.
    /// </summary>
    private static readonly Regex PLAYER_NAME_PATTERN = new Regex(@"^[\p{L}\p{N}_\-\.]{2,20}$");
    /// <summary>
    /// Something, '@', a domain holding a dot; no spaces and no separator.
    /// </summary>
    private static readonly Regex EMAIL_PATTERN = new Regex(@"^[^@\s|]+@[^@\s|]+\.[^@\s|.]+$");

    private string _name = string.Empty;
    private string _email = string.Empty;
    private string _country = string.Empty;
    private string _playerKey = string.Empty;
    private bool _isUpdatedOnServer = false;

    public PlayerDefinition(string p_name)
    {
        _name = p_name;
    }

    public static bool IsPlayerNameValid(string p_name)
    {
        return p_name != null && PLAYER_NAME_PATTERN.IsMatch(p_name);
    }

    public static bool IsEmailValid(string p_email)
    {
        return p_email != null && EMAIL_PATTERN.IsMatch(p_email);
    }

    public string GetName()
    {
        return _name;
    }

    public void SetName(string p_name)
    {
        _name = p_name;
    }

    public string GetEmail()
    {
        return _email;
    }

    public void SetEmail(string p_email)
    {
        _email = p_email;
    }

    public string GetCountry()
    {
        return _country;
    }

    public void SetCountry(string p_country)
    {
        _country = p_country;
    }

    /// <summary>
    /// The key the statistics server gave this player, empty until it is created there.
    /// </summary>
    public string GetPlayerKey()
    {
        return _playerKey;
    }

    public void SetPlayerKey(string p_playerKey)
    {
        _playerKey = p_playerKey;
    }

    public bool IsKeysDefined()
    {
        return !string.IsNullOrEmpty(_playerKey);
    }

    public bool IsUpdatedOnServer()
    {
        return _isUpdatedOnServer;
    }

    public void SetIsUpdatedOnServer(bool p_isUpdatedOnServer)
    {
        _isUpdatedOnServer = p_isUpdatedOnServer;
    }

    /// <summary>
    /// The stored form: name|email|country|key|updated (1 or 0).
    /// </summary>
    public override string ToString()
    {
        return string.Join(GlobalUtils.INNER_STRING_SEPARATOR, _name, _email, _country, _playerKey, _isUpdatedOnServer ? "1" : "0");
    }

    /// <summary>
    /// Reads back the stored form; null when it does not hold the five fields.
    /// </summary>
    public static PlayerDefinition FromString(string p_stored)
    {
        string[] fields = p_stored.Split(GlobalUtils.INNER_STRING_SEPARATOR[0]);
        if (fields.Length != 5)
            return null;
        PlayerDefinition pd = new PlayerDefinition(fields[0]);
        pd._email = fields[1];
        pd._country = fields[2];
        pd._playerKey = fields[3];
        pd._isUpdatedOnServer = fields[4] == "1";
        return pd;
    }
}
