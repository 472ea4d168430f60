using UnityEngine;

public class ScorePopup : MonoBehaviour
{
    public Sprite sprite25;
    public Sprite sprite50;

    public static ScorePopup instance;

    // Start is called before the first frame update
    void Start()
    {
        // Set in Start, so any call made before this object's first frame finds instance null.
        ScorePopup.instance = this;
    }

    public void Pop25()
    {
    }

    public void Pop50()
    {
    }

    void Pop()
    {
    }
}
