/// <summary>
/// Anything that draws itself exposes OnDraw, which takes no arguments.
/// </summary>
public interface IDrawer
{
    void OnDraw();
}
