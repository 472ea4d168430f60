/*
 * Plain data for a trail piece: its cell, direction, next cell, owner, speed, four relative side
 * values and a turn flag.
 */
using UnityEngine;

public class Trail : MonoBehaviour
{
    public int currentCellId;

    public int currentDir;

    public Cell nextCell;

    public int owner;

    public Player playerOwner;

    public float speed = 0.1f;

    public int relativeTop;
    public int relativeRight;
    public int relativeDown;
    public int relativeLeft;

    public bool isTurn;
}
