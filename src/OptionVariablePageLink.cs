using UnityEngine;

// OptionVariablePageLink.cs looks at the value of a variable and uses it as the linkedPage string of an option.
public class OptionVariablePageLink : MonoBehaviour {
    public string variableName;
    [HideInInspector]
    public Option parentOption;
    [HideInInspector]
    public Savable savable;

    private void Awake () {
        // Needs an Option on the same object or the assignment below throws.
        parentOption = gameObject.GetComponent<Option>();
        savable = new Savable(variableName, string.Empty);
        parentOption.linkedPage = savable.GetString();
        Debug.Log("Setting Option link to: " + parentOption.linkedPage);
    }
}
