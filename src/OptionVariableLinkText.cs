using UnityEngine;

// OptionVariableLinkText.cs Looks at the value of a variable and puts it in as the text of an option.

public class OptionVariableLinkText : MonoBehaviour {
    public string variableName;
    [HideInInspector]
    public Option parentOption;
    [HideInInspector]
    public Savable savable;

    private void Awake () {
        // Needs an Option on the same object or the assignment below throws.
        parentOption = gameObject.GetComponent<Option>();
        savable = new Savable(variableName, string.Empty);
        parentOption.text = savable.GetString();
        Debug.Log("Setting Option text to: " + parentOption.text);
    }
}
