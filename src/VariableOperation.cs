// What a SetVariable does to its saved value.
public enum VariableOperation
{
    Set,
    Add
}
