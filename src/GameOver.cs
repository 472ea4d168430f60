/*
 * Shows the end-of-run results screen and pays out coins. Show fills the score, kill and diamond
 * rows with their multipliers and coin totals, animates the score bar, then passes the run total
 * to PlayMultiplier. PlayMultiplier credits the coins at once and then animates the payout. With a
 * super bonus, a 40-value reel spins in MultiplierAnim, CountToTotal counts the total up to its
 * multiplied value, and CountTo counts the wallet label. Otherwise CountTo runs after a one-second
 * pause. While the screen is up, a tap in Update ends it through the game manager's interstitial
 * call, using the score and kills saved by Show.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;
using Dalmevan;

public class GameOver : MonoBehaviour
{
    /// <summary>
    /// Set in Start; GameOverTransition reaches this screen through it to hide it.
    /// </summary>
    public static GameOver instance;

    /// <summary>
    /// Coins paid per percent of score, per kill and per diamond; Show copies one of the two sets
    /// below into the working multipliers.
    /// </summary>
    [System.Serializable]
    public class Multipliers
    {
        public int score = 8;
        public int kill = 20;
        public int diamond = 5;
    }

    public GameObject gameOver;
    public Text score;
    public Text kill;
    public Text diamond;
    public Text scoreMultiplier;
    public Text killMultiplier;
    public Text diamondMultiplier;
    public Text scoreCoins;
    public Text killCoins;
    public Text diamondCoins;
    public Text totalCoins;
    /// <summary>
    /// Run results saved by Show; Update passes the score and kills to the interstitial call when
    /// the player taps.
    /// </summary>
    int iscore;
    int ikill;
    int idiamond;
    public Text multiplierText1;
    public Text multiplierText2;
    /// <summary>
    /// Chosen by Show according to whether diamonds are enabled; with the diamond-less set the
    /// diamond row is hidden, but its coins still count into the total.
    /// </summary>
    public Multipliers multipliersWithDiamonds = new Multipliers();
    public Multipliers multipliersWithoutDiamonds = new Multipliers();
    public GameObject gameOverTransition;

    /// <summary>
    /// Working multipliers, overwritten on every Show from one of the two sets above.
    /// </summary>
    int scoreMultiplierInt = 8;
    int killMultiplierInt = 20;
    int diamondMultiplierInt = 5;

    public GameObject multiplierGO;
    /// <summary>
    /// True from Show until the first tap or Hide, so the tap is handled once.
    /// </summary>
    bool shouldListenToTouch;
    public GameObject diamondsGameObject;
    /// <summary>
    /// Copied from the game manager's super bonus flag; decides both whether the reel animation
    /// runs and whether the drawn multiplier applies.
    /// </summary>
    bool shouldHaveMultiplier;
    public RectTransform scoreBar;
    public Text scoreText;
    public Image highScoreInGameBar;

    void Start()
    {
        instance = this;
    }

    void Update()
    {
        if (shouldListenToTouch)
        {
            // Any touch or left mouse press ends the screen; the flag is cleared right after, so
            // the interstitial is requested only once per Show.
            if (Input.touchCount > 0 || Input.GetMouseButtonDown(0))
            {
                GameManager.instance.StopCoroutineGameOver();
                GameManager.instance.GameEndInterstitial(iscore, ikill);
                shouldListenToTouch = false;
            }
        }
    }


    /// <summary>
    /// Credits total times the drawn multiplier (1 without a super bonus) before any animation
    /// starts. The wallet label is then set back to the old balance so the count-up can start from
    /// it.
    /// </summary>
    void PlayMultiplier(int total)
    {
        AdManager.instance.HideBanner();
        shouldHaveMultiplier = GameManager.instance.superBonus;
        List<int> multipliers = new List<int>();
        // Starts at 0, so the first reel value only has to differ from 0.
        int lastMultiplier = 0;

        // Builds the reel of 40 values shown by the animation; a value equal to the last one is
        // redrawn, so no value follows itself.
        for (int i = 0; i < 40; ++i)
        {
            int newMultiplier;
            do
            {
                newMultiplier = GameManager.instance.DrawMultiplier();
            } while (newMultiplier == lastMultiplier);
            multipliers.Add(newMultiplier);

            lastMultiplier = newMultiplier;
        }

        // The payout multiplier is drawn apart from the reel, so the reel's last value need not
        // match it; MultiplierAnim shows this one after the reel.
        int result = GameManager.instance.DrawMultiplier();
        if (!shouldHaveMultiplier)
        {
            result = 1;
        }

        int oldValue = GameManager.instance.coins;
        // For example, a total of 170 with a drawn 3 adds 510 coins; without a super bonus it adds
        // 170.
        GameManager.instance.AddCoins(total * result);
        UIManager.instance.NbCoinsTxt.text = oldValue.ToString();
        int newTotal = GameManager.instance.coins;

        if (shouldHaveMultiplier)
        {
            multiplierGO.SetActive(true);
            StartCoroutine(MultiplierAnim(total, oldValue, newTotal, multipliers, result));
        }
        else
        {
            // The one-second pause matches the wait at the start of MultiplierAnim.
            DOTween.Sequence().AppendInterval(1f).AppendCallback(() =>
            {
                SoundManager.Instance.Stop(PaperSoundsEnum.interface_barfill);
                SoundManager.Instance.Play(PaperSoundsEnum.interface_coinsindapocket);

                StartCoroutine(CountTo(oldValue, newTotal));
            });
        }
    }

    /// <summary>
    /// Shows each reel value in the two digit labels with a growing delay, then the drawn result,
    /// and chains into CountToTotal.
    /// </summary>
    IEnumerator MultiplierAnim(int total, int oldValue, int newTotal, List<int> multipliers, int result)
    {
        yield return new WaitForSeconds(1f);
        float delay = 0.01f;
        int nbMultipliers = multipliers.Count;
        int cpt = 0;

        foreach (int multiplier in multipliers)
        {
            // Values below 10 show as a leading 0 and the digit; for 10 or more, the first label
            // takes the integer tens and the second shows 0.
            if (multiplier < 10) { multiplierText1.text = "0"; }
            else
            {
                multiplierText1.text = Mathf.CeilToInt(multiplier / 10).ToString();
            }

            if (multiplier < 10) { multiplierText2.text = multiplier.ToString(); }
            else
            {
                multiplierText2.text = "0";
            }

            // With 40 values the delay is 0.01 s up to the 20th, 0.03 s from the 21st, 0.05 s from
            // the 26th (2 × 13), and 0.08 s for the last three (38th on), so the reel slows to a
            // stop.
            cpt++;
            if (cpt > (nbMultipliers / 2))
            {
                delay = 0.03f;
            }
            if (cpt >= 2 * (nbMultipliers / 3))
            {
                delay = 0.05f;
            }
            if (cpt >= nbMultipliers - 2)
            {
                delay = 0.08f;
            }

            yield return new WaitForSeconds(delay);
        }

        if (result < 10) { multiplierText1.text = "0"; }
        else
        {
            multiplierText1.text = Mathf.CeilToInt(result / 10).ToString();
        }

        if (result < 10) { multiplierText2.text = result.ToString(); }
        else
        {
            multiplierText2.text = "0";
        }

        // Stops the bar-fill sound started by Show's score bar tween, then plays the coin sound as
        // the count begins.
        SoundManager.Instance.Stop(PaperSoundsEnum.interface_barfill);
        SoundManager.Instance.Play(PaperSoundsEnum.interface_coinsindapocket);

        StartCoroutine(CountToTotal(total, total * result, oldValue, newTotal));
    }

    /// <summary>
    /// Counts the total label from the base total to the multiplied one over one second, one step
    /// per frame. It then sets the exact target, because the int cast truncates the lerp, and
    /// starts the wallet count.
    /// </summary>
    IEnumerator CountToTotal(int start, int target, int oldValue, int newTotal)
    {
        int duration = 1, tscore = 0;
        float timer = 0;
        while (timer < duration)
        {
            float progress = timer / duration;
            tscore = (int)Mathf.Lerp(start, target, progress);
            totalCoins.text = tscore.ToString();
            yield return null;
            timer += Time.deltaTime;
        }
        totalCoins.text = target.ToString();
        StartCoroutine(CountTo(oldValue, newTotal));
    }

    /// <summary>
    /// Fills and shows the results screen for a run. pScore is the raw score, turned into a
    /// percentage by GameManager.ScoreIntToPercent; pKill is the kill count; diamonds are read from
    /// the game manager.
    /// </summary>
    public void Show(int pScore, int pKill)
    {
        if (GameManager.instance.enableDiamonds)
        {
            scoreMultiplierInt = multipliersWithDiamonds.score;
            killMultiplierInt = multipliersWithDiamonds.kill;
            diamondMultiplierInt = multipliersWithDiamonds.diamond;
            diamondsGameObject.SetActive(true);
        }
        else
        {
            scoreMultiplierInt = multipliersWithoutDiamonds.score;
            killMultiplierInt = multipliersWithoutDiamonds.kill;
            diamondMultiplierInt = multipliersWithoutDiamonds.diamond;
            diamondsGameObject.SetActive(false);
        }

        multiplierGO.SetActive(false);
        shouldListenToTouch = true;
        UIManager.instance.DisableGameUI();

        iscore = pScore;
        ikill = pKill;
        idiamond = GameManager.instance.diamonds;
        gameOver.SetActive(true);
        gameOver.GetComponent<Animator>().SetBool("Show", true);

        float percentScore = GameManager.ScoreIntToPercent(pScore);
        this.score.text = percentScore.ToString();
        kill.text = pKill.ToString();
        diamond.text = idiamond.ToString();

        scoreMultiplier.text = scoreMultiplierInt.ToString();
        killMultiplier.text = killMultiplierInt.ToString();
        diamondMultiplier.text = diamondMultiplierInt.ToString();

        // With multipliers 8, 20 and 5, a score of 12.5 percent, 3 kills and 2 diamonds give 100 +
        // 60 + 10 = 170 coins.
        int scoreTotal = Mathf.RoundToInt(scoreMultiplierInt * percentScore);
        int killTotal = killMultiplierInt * pKill;
        int diamondTotal = diamondMultiplierInt * idiamond;
        int total = scoreTotal + killTotal + diamondTotal;

        scoreCoins.text = Dalmevan.Utils.IntToStringSpecial(scoreTotal);
        killCoins.text = Dalmevan.Utils.IntToStringSpecial(killTotal);
        diamondCoins.text = Dalmevan.Utils.IntToStringSpecial(diamondTotal);
        totalCoins.text = Dalmevan.Utils.IntToStringSpecial(total);

        // Two decimals for the bar label, e.g. 12.5 becomes 12.50, while the score row above uses
        // the default format.
        string score = percentScore.ToString("F2");

        // Score points are percentages : adapt it to the bar anchor palette
        scoreText.text = score + "%";
        float scaleBar = percentScore / 100;
        // The 3 percent floor keeps a sliver of bar visible for very low scores.
        scaleBar = Mathf.Max(0.03f, scaleBar);

        // New score bar calc
        Vector2 endScale = new Vector2(scaleBar, 1);
        // Collapses the bar to zero width before the tween grows its right anchor to the score
        // fraction.
        scoreBar.anchorMax = new Vector2(0, 1);
        // Fill time is 4 s for a full bar, e.g. 2 s at 50 percent, and never below 0.2 s.
        float duration = Mathf.Clamp(4 * scaleBar, .2f, 4);

        DOTween.Sequence()
            .AppendCallback(() =>
            {
                SoundManager.Instance.Play(PaperSoundsEnum.interface_barfill);
            })
            .Append(DOTween.To(() => scoreBar.anchorMax, anchorMax => scoreBar.anchorMax = anchorMax, endScale, duration))
            .AppendCallback(() =>
            {
                SoundManager.Instance.Stop(PaperSoundsEnum.interface_barfill);
            });

        // The results bar copies the color and sprite of the in-game high score bar.
        scoreBar.GetComponent<Image>().color = highScoreInGameBar.color;
        scoreBar.GetComponent<Image>().sprite = highScoreInGameBar.sprite;


        // Runs after every label is filled; it credits the coins and starts the payout animation.
        PlayMultiplier(total);

        UIManager.instance.ShowCoinMenu();
        if (QuestManager.instance)
        {
            // The quest counter receives the base total, before any super bonus multiplier.
            QuestManager.instance.AddData("EarnedCoins", total);
        }
    }

    /// <summary>
    /// Clears the tap flag first, so a tap while hiding cannot request the interstitial.
    /// </summary>
    public void Hide()
    {
        shouldListenToTouch = false;
        gameOver.GetComponent<Animator>().SetBool("Show", false);
        gameOver.SetActive(false);
    }

    /// <summary>
    /// Counts the wallet label from start to target over one second. It then lets UIManager refresh
    /// the counter and reports the coins gained, target minus start, to the quest counter.
    /// </summary>
    IEnumerator CountTo(int start, int target)
    {
        int duration = 1, tscore = 0;
        float timer = 0;
        while (timer < duration)
        {
            float progress = timer / duration;
            tscore = (int)Mathf.Lerp(start, target, progress);
            UIManager.instance.NbCoinsTxt.text = tscore.ToString();
            yield return null;
            timer += Time.deltaTime;
        }
        UIManager.instance.UpdateCoinsCounter();
        if (QuestManager.instance)
            QuestManager.instance.AddData("GameEndCoins", target - start);
    }

    /// <summary>
    /// Activates the transition object before triggering the animator that lives on it.
    /// </summary>
    public void PlayReturnToMenuAnimation()
    {
        gameOverTransition.SetActive(true);
        GameOverTransition.instance.PlayAnimation();
    }
}
