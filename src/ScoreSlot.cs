/*
 * One animated leaderboard row: it shows a rank, a percentage and a nickname, and slides
 * horizontally with DOTween. Movement tweens are kept in tweeners so that KillTweens can stop them
 * before the row is placed or removed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ScoreSlot : MonoBehaviour
{
    public Text points;
    public Image image;
    public Image image2;
    public int currentPosition;
    public int position;

    private List<Tweener> tweeners = new List<Tweener>();
    /// <summary>
    /// Y offsets for board positions 0 to 4; AddToBoard indexes this array, so a larger position
    /// throws.
    /// </summary>
    public float[] yPos = new float[] { 0, -30f, -47f, -71f, -94 };
    public void SetColor(Color color)
    {
        if (image != null) {
            image.color = color;
            image2.color = color;
            // The text colour is derived from the fill colour by ColorManager.
            SetNicknameColor(ColorManager.instance.GetScoreColor(color));
        }
       
    }

    public void SetNicknameColor(Color color)
    {
        points.color = color;
    }

    public void KillTweens()
    {
        foreach (Tweener tween in tweeners)
        {
            tween.Kill();
        }
    }

    public void setHighscoreWidth( float pc) {
        pc = Mathf.Min(1f, pc);
        // Width is capped at 1; pc 0.5 gives size 69 and target x -537.
        float size = Mathf.Floor(138f * pc);
        var t = transform.DOLocalMoveX(-670 + size + 64, 1f);
        tweeners.Add(t);

    }

    public void SetHighScorePoints(int score) {
        float percent = GameManager.ScoreIntToPercent(score);
        points.text = percent + "% ";
    }

    public void SetWidth(float pc)
    {
        float size = Mathf.Floor(150f * pc);

        // pc 1 gives size 150 and target x 0; pc 0 gives target x 150.
        var t = transform.DOLocalMoveX(100 - size + 50, 1f);
        tweeners.Add(t);

    }

    public void SetPoints(int score,string pseudo)
    {
        if (points == null)
            return;
        float percent = GameManager.ScoreIntToPercent(score);

        // Position 2 with 12.5 percent gives "3- 12.5% " followed by the pseudo.
        points.text = ((position + 1) + "- " + percent + "% " + pseudo);
    }

    public void SetPosition(int pPosition)
    {
        position = pPosition;
        transform.SetSiblingIndex(position);
    }

    public void AddToBoard(int position)
    {
        KillTweens();
        transform.localPosition = new Vector3(250, yPos[position] + 50, 0);
    }

    public void RemoveFromBoard()
    {
        KillTweens();
        var t = transform.DOLocalMoveX(250, 1f);
        tweeners.Add(t);
        Color c = new Color(image.color.r, image.color.g, image.color.b, 0);
        // This fade is not stored in tweeners, so KillTweens does not stop it, and the row is
        // still destroyed after 1.2 seconds.
        DOTween.To(() => image.color, x => image.color = x, c, 1.2f).OnComplete(() => Destroy(this.gameObject));
    }
}
