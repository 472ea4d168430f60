/*
 * A pair of integer x and y grid coordinates, set together by the constructor.
 */
using UnityEngine;

public struct CellCoord
{
    public int x;
    public int y;

    public CellCoord(int _x, int _y)
    {
        x = _x;
        y = _y;
    }
}
