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
}
