// How an OptionIf compares the saved int.
public enum ComparisonOperation
{
    LessThan,
    GreaterThan,
    EqualTo,
    NotEqualTo,
    True,
    False
}
