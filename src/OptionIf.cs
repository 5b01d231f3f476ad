/*
 * Decides whether an option appears by comparing the inherited savable's integer with compareToInt
 * using the chosen operation. Option.DoLogic drops the option when this returns false.
 */
using UnityEngine;

// OptionIf.cs - Deletermines whether or not an option shows up on the page during generation based on variable checks.
public class OptionIf : OptionLogic {
    public int compareToInt;
    public ComparisonOperation operation;

    public override bool DoLogic() {
        int valueFromSavable = savable.GetInt();

        switch (operation) {
        case ComparisonOperation.LessThan:
            if (valueFromSavable < compareToInt)
                return true;
            break;
        case ComparisonOperation.GreaterThan:
            if (valueFromSavable > compareToInt)
                return true;
            break;
        case ComparisonOperation.EqualTo:
            if (valueFromSavable == compareToInt)
                return true;
            break;
        case ComparisonOperation.NotEqualTo:
            if (valueFromSavable != compareToInt)
                return true;
            break;
        // True and False ignore compareToInt and test for exactly 1 or 0, so a stored value of 2
        // passes neither.
        case ComparisonOperation.True:
            if (valueFromSavable == 1)
                return true;
            break;
        case ComparisonOperation.False:
            if (valueFromSavable == 0)
                return true;
            break;
        default:
            return false;
        }
        // A comparison that fails breaks out of the switch and ends here with false.
        return false;
    }
}
