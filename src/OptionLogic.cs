/*
 * Base class for logic nodes on an Option. On wake, each node creates a Savable for its variable
 * name, with a default that matches the chosen type. It then registers itself with the Option on
 * the same GameObject, and that Option requires every registered node to return true.
 */
using UnityEngine;

// OptionLogic.cs - behavior base class for logic nodes
public abstract class OptionLogic: MonoBehaviour {
    public string variableName;

    [HideInInspector]
    public SavableType savableType = SavableType.Int;
    [HideInInspector]
    public Option parentOption;
    [HideInInspector]
    public Savable savable;

    // Wake calls for children
    public void Awake() {
        if (savableType == SavableType.Int) {
            savable = new Savable(variableName, 0);
        } else if (savableType == SavableType.Float) {
            savable = new Savable(variableName, 0f);
        } else if (savableType == SavableType.String) {
            savable = new Savable(variableName, string.Empty);
        }

        // The Option must be on the same GameObject. Otherwise the node only logs a message and is
        // never consulted.
        parentOption = gameObject.GetComponent<Option>();

        if (parentOption != null) {
            parentOption.AddLogic(this);
        } else {
            Debug.Log(gameObject + ": You can not put an OptionIf logic node on anything except an Option Object");
        }
    }

    public abstract bool DoLogic();
}
