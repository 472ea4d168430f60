/*
 * Plays the game-over-to-menu transition; SwitchToMenu hides the results screen and opens the
 * menu, and Deactivate resets the trigger and hides the object.
 */
using UnityEngine;

public class GameOverTransition : MonoBehaviour
{
    public static GameOverTransition instance;
    void Start()
    {
        instance = this;
    }

    public void PlayAnimation()
    {
        GetComponent<Animator>().SetTrigger("Play");
    }

    void SwitchToMenu()
    {
        GameOver.instance.Hide();

        GameManager.instance.ShowMenu();
    }

    void Deactivate()
    {
        GetComponent<Animator>().ResetTrigger("Play");
        gameObject.SetActive(false);
    }
}
