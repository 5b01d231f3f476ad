/*
 * Wraps one typed PlayerPrefs entry whose key is the current player's name followed by the given
 * key. Each constructor sets its type and default, then calls LoadValue, which writes the default
 * if the key is missing, so the entry always exists after construction. Getters re-read
 * PlayerPrefs on every call. Setters update the field and write through at once.
 */
using UnityEngine;

public class Savable
{
    private SavableType type;
    private string key;
    /// <summary>
    /// Starts true and is not changed within this class, so every key gets the player prefix.
    /// </summary>
    private bool appendPlayerName = true;

    private float floatValue;
    private int intValue;
    private string stringValue;

    private float floatDefaultValue;
    private int intDefaultValue;
    private string stringDefaultValue;

    public Savable(string newKey, float defaultValue)
    {
        type = SavableType.Float;
        InitializeKey(newKey);

        floatDefaultValue = defaultValue;

        LoadValue();
    }

    public Savable(string newKey, int defaultValue)
    {
        type = SavableType.Int;
        InitializeKey(newKey);

        intDefaultValue = defaultValue;

        LoadValue();
    }

    public Savable(string newKey, string defaultValue)
    {
        type = SavableType.String;
        InitializeKey(newKey);

        stringDefaultValue = defaultValue;

        LoadValue();
    }

    private void InitializeKey(string newKey)
    {
        if (appendPlayerName)
        {
            // With no stored player, this placeholder is saved as the current player, so later
            // Savables share the same prefix.
            string playerName = "Please Enter Player Name";

            if (PlayerPrefs.HasKey("currentPlayer"))
            {
                playerName = PlayerPrefs.GetString("currentPlayer");
            }
            else
            {
                PlayerPrefs.SetString("currentPlayer", playerName);
            }

            // Plain concatenation: player "P1" and key "currentPage" give "P1currentPage".
            key = playerName + newKey;
        }
        else
        {
            key = newKey;
        }
    }

    /// <summary>
    /// Reloading first lets other Savables that write the same key be seen here.
    /// </summary>
    public int GetInt()
    {
        LoadValue();

        return intValue;
    }

    public float GetFloat()
    {
        LoadValue();

        return floatValue;
    }

    public string GetString()
    {
        LoadValue();

        return stringValue;
    }

    public string GetKey()
    {
        return key;
    }

    public void SetFloat(float newFloatValue)
    {
        floatValue = newFloatValue;

        PlayerPrefs.SetFloat(key, floatValue);
    }

    public void SetString(string newStringValue)
    {
        stringValue = newStringValue;

        PlayerPrefs.SetString(key, stringValue);
    }

    public void SetInt(int newIntValue)
    {
        intValue = newIntValue;

        PlayerPrefs.SetInt(key, intValue);
    }

    /// <summary>
    /// Only the field that matches type is read or defaulted; the other two fields keep their
    /// initial values.
    /// </summary>
    public void LoadValue()
    {
        if (PlayerPrefs.HasKey(key))
        {
            switch (type)
            {
                case SavableType.String:
                    stringValue = PlayerPrefs.GetString(key);
                    break;
                case SavableType.Int:
                    intValue = PlayerPrefs.GetInt(key);
                    break;
                case SavableType.Float:
                    floatValue = PlayerPrefs.GetFloat(key);
                    break;
            }
        }
        else
        {
            switch (type)
            {
                case SavableType.String:
                    SetString(stringDefaultValue);
                    break;
                case SavableType.Int:
                    SetInt(intDefaultValue);
                    break;
                case SavableType.Float:
                    SetFloat(floatDefaultValue);
                    break;
            }
        }
    }
}
