/// <summary>
/// The side a merge trail runs towards, from one block to the next connected one.
/// </summary>
public enum TrailDirection
{
    Up,
    Down,
    Left,
    Right
}
