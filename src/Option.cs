using UnityEngine;
using System.Collections.Generic;

public class Option : MonoBehaviour {
    [HideInInspector]
    public bool unlocked;

    // Used for forced music changes during if/else statements.
    // Prevents music from restarting every time the page is entered.
    public bool forceMusicChange;

    // The text on the option.
    public string text = string.Empty;

    // What page the option links to and loads when selected.
    public string linkedPage = string.Empty;

    // Which direction the option prefers to show up. Doesn't guarentee that it will show up in that direction, just means that it will if there's space.
    public Direction preferredDirection = Direction.Right;

    // Used to determine the order the options show up. Leftover from an initial idea. Kinda useless now because it just shows up in the order the options are on the object. Sometimes.
    public int priority = 1;

    // A list of children scripts attached to the options that control the logic of whether or not an option is added to the page.
    private List<OptionLogic> optionLogic = new List<OptionLogic>();

    private void Awake () {
        // Requires a Page on the direct parent, or this throws; registering in Awake means options
        // exist before the page uses them.
        Page parentPage = transform.parent.GetComponent<Page>();
        parentPage.AddOption(this);
    }

    // Called during the initialization of the option logic nodes.
    public void AddLogic(OptionLogic newLogic) {
        optionLogic.Add(newLogic);
    }

    // Iterates through the logic nodes attached to that option and runs them. If all return true, add the option. If one returns false, don't.
    public bool DoLogic() {
        foreach (OptionLogic logic in optionLogic) {
            if (!logic.DoLogic()) {
                return false;
            }
        }
        return true;
    }
}
