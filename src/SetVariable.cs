/*
 * Changes one saved player variable when its Page activates. Awake makes a Savable of the chosen
 * type with a zero or empty default and registers with the Page on the same object. Page.Activate
 * later calls DoLogic, which either overwrites the value or adds to it, with strings appended.
 */
using UnityEngine;

public class SetVariable : MonoBehaviour
{
    public string variableName;
    public VariableOperation variableOperation;

    public SavableType savableType = SavableType.Int;
    public int intValue;
    public float floatValue;
    public string stringValue;

    private Savable savable;

    /// <summary>
    /// Awake runs before any Start, so registration happens before the Page's StartAsync can
    /// activate it.
    /// </summary>
    private void Awake()
    {
        if (savableType == SavableType.Int)
        {
            // The literal 0 picks the int constructor and 0f the float one, matching savableType.
            savable = new Savable(variableName, 0);
        }
        else if (savableType == SavableType.Float)
        {
            savable = new Savable(variableName, 0f);
        }
        else if (savableType == SavableType.String)
        {
            savable = new Savable(variableName, string.Empty);
        }

        Page pageScript = gameObject.GetComponent<Page>();
        if (pageScript != null)
        {
            pageScript.AddVariable(this);
        }
        else
        {
            Debug.Log(gameObject + ": You can not put a SetVariable node on anything except a Page Object");
        }
    }

    /// <summary>
    /// Only Set and Add are handled; any other operation leaves the value unchanged.
    /// </summary>
    public void DoLogic()
    {
        if (variableOperation == VariableOperation.Set)
        {
            if (savableType == SavableType.Int)
            {
                savable.SetInt(intValue);
                Debug.Log("Variable " + savable.GetKey() + " set to " + intValue + ".");
            }
            else if (savableType == SavableType.Float)
            {
                savable.SetFloat(floatValue);
                Debug.Log("Variable " + savable.GetKey() + " set to " + floatValue + ".");
            }
            else if (savableType == SavableType.String)
            {
                savable.SetString(stringValue);
                Debug.Log("Variable " + savable.GetKey() + " set to " + stringValue + ".");
            }
        }

        if (variableOperation == VariableOperation.Add)
        {
            if (savableType == SavableType.Int)
            {
                // Add reads the stored value first: stored 3 with intValue 5 becomes 8.
                savable.SetInt(intValue + savable.GetInt());
                Debug.Log("Variable " + savable.GetKey() + " set to " + savable.GetInt() + ".");
            }
            else if (savableType == SavableType.Float)
            {
                savable.SetFloat(floatValue + savable.GetFloat());
                Debug.Log("Variable " + savable.GetKey() + " set to " + savable.GetFloat() + ".");
            }
            else if (savableType == SavableType.String)
            {
                // String Add appends: stored "ab" with stringValue "c" becomes "abc".
                savable.SetString(savable.GetString() + stringValue);
                Debug.Log("Variable " + savable.GetKey() + " set to " + savable.GetString() + ".");
            }
        }
    }
}
