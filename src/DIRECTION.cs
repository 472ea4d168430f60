/// <summary>
/// Headings used by the bots; the values are CellManager's TOP, RIGHT, DOWN and LEFT.
/// </summary>
public enum DIRECTION
{
    DIR_UP = CellManager.TOP,
    DIR_RIGHT = CellManager.RIGHT,
    DIR_DOWN = CellManager.DOWN,
    DIR_LEFT = CellManager.LEFT
}
