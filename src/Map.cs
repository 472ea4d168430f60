/*
 * Tells whether a grid cell is a wall by reading a pixel from a level image chosen by the game
 * mode. Each image is loaded on first use and cached in a static field.
 */
using UnityEngine;
using UnityEngine.UI;
public class Map : MonoBehaviour
{

    private static Texture2D levelBitmapHard= null;
    private static Texture2D levelBitmapInsane = null;

    public static bool GetIfIsWall(int cellId)
    {
        var mode = ModeManager.GetMode();

        // Normal mode has no walls, so no image is loaded.
        if (mode == ModeManager.NORMAL_MODE)
        {
            return false;
        }

        if (mode == ModeManager.HARD_MODE)
        {
            if (levelBitmapHard == null)
                levelBitmapHard = Resources.Load("image") as Texture2D;
        }
        else if (mode == ModeManager.INSANE_MODE)
        {
            if (levelBitmapInsane == null)
                levelBitmapInsane = Resources.Load("insane") as Texture2D;
        }

        CellCoord cellCoord = ConvertIDToCellCoord(cellId);
        return isWhitePixel(cellCoord, mode);
    }

    /// <summary>
    /// The grid is 80 cells wide. Cell IDs are numbered row by row.
    /// </summary>
    static int hCells = 80;

    private static bool isWhitePixel(CellCoord cellCoord, int mode)
    {
        if (mode == ModeManager.NORMAL_MODE || mode > ModeManager.INSANE_MODE)
        {
            return false;
        }

        var tex = (mode == ModeManager.HARD_MODE ? levelBitmapHard : levelBitmapInsane);
        // Unity texture rows count up from the bottom, so y is flipped. Any pixel that is not
        // fully black counts as a wall.
        float pixelVal = tex.GetPixel(cellCoord.x, hCells - 1 - cellCoord.y).grayscale; 
        return pixelVal > 0;
    }

    private static CellCoord ConvertIDToCellCoord(int cellID)
    {
        CellCoord cc = new CellCoord();

        // For cell 165: x = 165 % 80 = 5 and y = 165 / 80 = 2, so the pixel read is (5, 77).
        cc.x = cellID % hCells;
        cc.y = cellID / hCells;

        return cc;
    }
}
