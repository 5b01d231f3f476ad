/*
 * Deactivates its GameObject on wake unless the saved integer, which defaults to 0, equals
 * compareToInt.
 */
using UnityEngine;

public class EnableIf : MonoBehaviour {
    public string variableName;
    public int compareToInt;
    private Savable savable;

    void Awake () {
        savable = new Savable(variableName, 0);
        if (savable.GetInt() != compareToInt) {
            gameObject.SetActive(false);
        }
    }
}
