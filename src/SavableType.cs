// The kind of value a Savable keeps.
public enum SavableType
{
    Int,
    Float,
    String
}
