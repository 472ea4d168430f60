/*
 * Hands out distinct player colors from a fixed palette and maps each color to its matching shadow
 * color, score color, border tile, player sprite and explosion prefab. Every lookup turns a color
 * back into its palette index through colorMap, then uses that index in parallel arrays and lists.
 * Start must run before any other call, since it fills both tables and sets the shared instance.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ColorManager : MonoBehaviour
{
    public static ColorManager instance;

    /// <summary>
    /// Position i selects the same entry in every parallel array and list, so borderTile and
    /// playerSprite need at least as many items as this array.
    /// </summary>
    private string[] colors = new string[] { "#3EA8FB", "#B7B7B7", "#383838", "#AFE635", "#0074A6", 
                                             "#F08A0C", "#FC4A3C", "#FF88A5", "#E069DB", "#E54C99",
                                             "#9B37E4", "#FFCC00", "#008B55", "#33CCCC", "#3BD275"};

    private string[] shadowColors = new string[] { "#2F7EBD", "#919191", "#242424", "#86B027", "#005B82", 
                                                   "#E16D38", "#C93B30", "#D66484", "#B04DAC", "#B03A76",
                                                   "#7A28B5", "#FFA22F", "#006940", "#289E9E", "#299151"};

    private string[] scoreColors = new string[] { "#2A70A8", "#727272", "#000000", "#789E23", "#004D6E", 
                                                  "#C9582E", "#A83127", "#BF5876", "#994396", "#943163", 
                                                  "#6C24A1", "#F08A0C", "#005735", "#2F8A8A", "#26874B"};

    /// <summary>
    /// Palette index to Color for colors not currently handed out; entries leave in AssignColor and
    /// come back in ReleaseColor.
    /// </summary>
    private Hashtable colorAvailable = new Hashtable();
    /// <summary>
    /// Reverse map from parsed Color to palette index, filled once in Start and not changed
    /// afterwards.
    /// </summary>
    private Hashtable colorMap = new Hashtable();

    public List<Sprite> borderTile = new List<Sprite>();
    public List<Sprite> playerSprite = new List<Sprite>();

    public List<GameObject> playerExplosions = new List<GameObject>();

    void Start ()
    {
        instance = this;
        for (int i = 0; i < colors.Length; i++)
        {
            Color color;
            ColorUtility.TryParseHtmlString(colors[i], out color);
            colorAvailable.Add(i, color);
            colorMap.Add(color, i);
        }
    }

    public Color AssignColor()
    {
        if (colorAvailable.Count > 0)
        {
            // Keys are copied into a list because a Hashtable cannot be picked by position; with
            // three colors left, Random.Range(0, 3) yields 0, 1 or 2.
            List<int> keys = new List<int>();

            foreach (int key in colorAvailable.Keys) {
                keys.Add(key);
            }

            int index = Random.Range(0, keys.Count);
            Color color = (Color)colorAvailable[keys[index]];
            // Removing by the color's mapped index keeps it out of the pool until ReleaseColor
            // returns it.
            colorAvailable.Remove(GetColorIndex(color));
            return color;
        }
        else
        {
            // With the pool empty, the first palette color is returned even though another caller
            // may already hold it.
            Color color;
            ColorUtility.TryParseHtmlString(colors[0], out color);
            return color;
        }
    }

    public void ReleaseColor(Color color)
    {
        // The ContainsKey check makes a second release of the same color do nothing; a color not
        // in the palette maps to index 0 and is stored there only if that slot is free.
        if (!colorAvailable.ContainsKey(GetColorIndex(color)))
        {
            colorAvailable.Add(GetColorIndex(color), color);
        }
    }

    public Sprite GetBorderTileByColor(Color color)
    {
        return borderTile[GetColorIndex(color)];
    }

    public Color GetDarkColor(Color lightColor)
    {
        Color darkColor;
        ColorUtility.TryParseHtmlString(shadowColors[GetColorIndex(lightColor)], out darkColor);
        return darkColor;
    }

    public Color GetScoreColor(Color lightColor)
    {
        Color scoreColor;
        ColorUtility.TryParseHtmlString(scoreColors[GetColorIndex(lightColor)], out scoreColor);
        return scoreColor;
    }

    public Sprite GetPlayerSpriteByColor(Color color)
    {
        return playerSprite[GetColorIndex(color)];
    }
    public GameObject GetPlayerExplosionByColor(Color color)
    {
        int index = GetColorIndex(color);
        // Falls back to the first prefab when the list is shorter than the palette, and to null
        // when it is empty.
        if(index < playerExplosions.Count)
        {
            return playerExplosions[index];
        }
        if (playerExplosions.Count > 0)
        {
            return playerExplosions[0];
        }
        return null;
    }

    private int GetColorIndex(Color color)
    {
        // Any color not in the palette, including one with a different alpha, resolves to index 0.
        if (colorMap[color] != null)
        {
            return (int)colorMap[color];
        }
        return 0;
    }

    //correctionFactor = -1 for completely black, 1 for very brigth, 0 for same brightness
    public Color ChangeColorBrightness(Color color, float correctionFactor)
    {
        float red = color.r;
        float green = color.g;
        float blue = color.b;

        // Negative factors scale toward black: -0.25 multiplies each channel by 0.75, so red 0.8
        // becomes 0.6.
        if (correctionFactor < 0)
        {
            correctionFactor = 1 + correctionFactor;
            red *= correctionFactor;
            green *= correctionFactor;
            blue *= correctionFactor;
        }
        else
        {
            // Non-negative factors move each channel toward 1: factor 0.5 turns red 0.2 into 0.8 *
            // 0.5 + 0.2 = 0.6.
            red = (1f - red) * correctionFactor + red;
            green = (1f - green) * correctionFactor + green;
            blue = (1f - blue) * correctionFactor + blue;
        }

        // Alpha is not carried over, so the result is opaque.
        return new Color(red, green, blue);
    }
}
