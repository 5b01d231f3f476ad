// The side of the cube that an option prefers.
public enum Direction
{
    Up,
    Down,
    Left,
    Right
}
