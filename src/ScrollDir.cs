/// <summary>
/// Names the two axes along which content can scroll.
/// </summary>
public enum ScrollDir
{
    Horizontal,
    Vertical,
}
