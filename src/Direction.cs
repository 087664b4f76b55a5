/// <summary>
/// The four swipe directions. Up comes first: it is the default value that the tutorial relies on.
/// </summary>
public enum Direction
{
    Up,
    Down,
    Left,
    Right
}
