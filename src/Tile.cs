using UnityEngine;

/// <summary>
/// Data holder for one board tile with no behaviour of its own.
/// </summary>
public class Tile : MonoBehaviour
{
    public int playerId;
    public int owner;
    public bool captured;
    public int id;
    public GameObject shadow;
    public GameObject texture;
    public string debug;

    // Corner sides set by Cell.AssignCorner: the cell id that took the side (-1 while unset) and
    // the owner it had then.
    public int topCellId = -1;
    public int rightCellId = -1;
    public int downCellId = -1;
    public int leftCellId = -1;
    public int topCellOwner;
    public int rightCellOwner;
    public int downCellOwner;
    public int leftCellOwner;

    /// <summary>
    /// Number of corner sides set so far, 0 to 4.
    /// </summary>
    public int GetNbNeighbourCaptured()
    {
        int nb = 0;
        if (topCellId != -1) nb++;
        if (rightCellId != -1) nb++;
        if (downCellId != -1) nb++;
        if (leftCellId != -1) nb++;
        return nb;
    }

    /// <summary>
    /// Records the corner sides in debug after one of them changed.
    /// </summary>
    public void CheckCorner()
    {
        debug = "corner " + topCellOwner + "/" + rightCellOwner + "/" + downCellOwner + "/" + leftCellOwner + " sides " + GetNbNeighbourCaptured();
    }
}
