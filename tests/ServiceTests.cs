using System.Linq;
using Dalmevan;
using UnityEngine;
using Xunit;

/// <summary>
/// The rating popup, the sound pool, analytics with the AB test group and Facebook.
/// </summary>
public class ServiceTests
{
    // The menu after 31 games, then the menu's Rate button (GameManager.OpenRating).
    static void OpenRaterAfter31Games()
    {
        Session.ToMenu();
        GameManager.instance.nbParties = 31;
        Session.Run("call GameManager GameManager.ShowMenu", "wait 0.1");
        Assert.Contains("(active)", Session.Run("print Menu/Rate"));
        Session.Run("call GameManager GameManager.OpenRating", "wait 0.6");
        Assert.Equal(Vector3.one, UIRater.instance.transform.localScale);
    }

    static void ClickStar(int grade)
    {
        Session.Find("Stars").GetComponentsInChildren<Star>(true).First(s => s.starValueText.text == grade.ToString()).OnClick();
    }

    static AudioSource[] Playing(PaperSoundsEnum sound)
    {
        string name = sound.ToString();
        return SoundManager.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying && s.clip.name == name).ToArray();
    }

    [Fact]
    public void FiveStarsOpenTheStorePageAndTheRaterIsNotOfferedAgain()
    {
        Session.Play(() =>
        {
            OpenRaterAfter31Games();
            ClickStar(5);
            Assert.Contains("(active)", Session.Run("print \"Rater popup/Rate\""));
            string log = Session.Logged(() => Session.Run("call \"Rater popup/Rate\" Rater.OpenRatingPage", "wait 0.1"));
            Assert.Contains("OpenURL: market://details?id=com.example.game", log);
            Assert.False(Rater.instance);

            Session.Run("call GameManager GameManager.SaveProgress");
            Session.Launch(false);
            Assert.Equal(31, GameManager.instance.nbParties);
            Assert.Contains("(inactive)", Session.Run("print Menu/Rate"));
            Assert.False(Rater.instance);
        });
    }

    /// <summary>
    /// 30 games are not enough; after them a menu shows the popup at once when the last score is
    /// at least 500 and the rater has started.
    /// </summary>
    [Fact]
    public void TheMenuOffersTheRaterAfter30GamesAndShowsItAfterAHighScore()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            GameManager.instance.nbParties = 30;
            Session.Run("call GameManager GameManager.ShowMenu", "wait 0.1");
            Assert.Contains("(inactive)", Session.Run("print Menu/Rate"));
            Assert.False(Rater.instance);

            GameManager.instance.nbParties = 31;
            Session.Run("call GameManager GameManager.ShowMenu", "wait 0.1");
            Assert.Contains("(active)", Session.Run("print Menu/Rate"));
            Assert.Equal(Vector3.zero, UIRater.instance.transform.localScale);

            GameManager.instance.GameEndProcess(600, 0);
            Session.Run("wait 1.7");
            Assert.Contains("(inactive)", Session.Run("print Menu/Rate"));
            Assert.Equal(Vector3.one, UIRater.instance.transform.localScale);
        });
    }

    /// <summary>
    /// Grades 1-3: the reasons, then thanks; a bad review keeps the rater due (documented).
    /// </summary>
    [Fact]
    public void LowGradesAskForAReasonOrAnOtherReasonThenThank()
    {
        Session.Play(() =>
        {
            OpenRaterAfter31Games();
            ClickStar(2);
            ClickStar(5);
            Assert.Contains("Review popup (active)", Session.Run("print \"Review popup\""));
            Assert.Contains("(inactive)", Session.Run("print \"Rater popup\""));
            string log = Session.Logged(() => Session.Run("call \"Review popup/Selector/Too hard\" Rater.LogReview \"Too hard\""));
            Assert.Contains("design event Rate_2 = 1", log);
            Assert.Contains("design event Rate_Too hard = 1", log);
            Assert.DoesNotContain("Rate_5", log);
            Assert.Contains("(active)", Session.Run("print \"Thanks popup\""));
            Assert.Contains("(inactive)", Session.Run("print \"Review popup\""));
            Session.Run("call Rater(Clone) Rater.Close", "wait 0.1");
            Assert.True(GameManager.instance.ShouldShowRater());

            // Shown again after the grey background closed it: five fresh stars.
            OpenRaterAfter31Games();
            Session.Run("call \"Rater popup\" UIRater.Close", "call GameManager GameManager.OpenRating", "wait 0.1");
            Assert.Equal(5, Session.Find("Stars").GetComponentsInChildren<Star>(true).Length);

            OpenRaterAfter31Games();
            ClickStar(3);
            Session.Run("call \"Review popup\" Review.ShowInput");
            Assert.Contains("(inactive)", Session.Run("print \"Review popup/Selector\""));
            Session.Run("type InputField Too many bots");
            log = Session.Logged(() => Session.Run("call \"Review popup\" Review.SendInput"));
            Assert.Contains("Mixpanel: track Bad review {Grade: 3, Reason: Other}", log);
            Assert.Contains("(active)", Session.Run("print \"Thanks popup\""));
        });
    }

    [Fact]
    public void TheGamePlaysItsSoundsAndAMutedChoiceIsKeptAcrossLaunches()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            Session.Run("call GameManager GameManager.StartGame");
            Assert.Single(Playing(PaperSoundsEnum.interface_startgame));
            Session.Run("wait 0.6");
            Assert.Empty(Playing(PaperSoundsEnum.interface_startgame));

            SoundManager.Instance.SoundsEnabled = false;
            Assert.All(SoundManager.Instance.GetComponents<AudioSource>(), s => Assert.True(s.mute));
            Session.Launch(false);
            Assert.False(SoundManager.Instance.SoundsEnabled);
            Assert.All(SoundManager.Instance.GetComponents<AudioSource>(), s => Assert.True(s.mute));
            Session.Run("call GameManager GameManager.StartGame");
            Assert.DoesNotContain(SoundManager.Instance.GetComponents<AudioSource>(), s => s.isPlaying);
        });
    }

    /// <summary>
    /// unique skips a clip already playing, loop plays on, fadeIn ramps the volume up, a fading
    /// stop ramps it down; Stop by enum stops every source holding the clip.
    /// </summary>
    [Fact]
    public void SoundOptionsUniqueLoopAndFades()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            SoundManager sm = SoundManager.Instance;
            SoundManager.Parameters looped = new SoundManager.Parameters { loop = true, unique = true, fadeIn = true, volume = 0.8f };
            sm.Play(PaperSoundsEnum.interface_barfill, looped);
            sm.Play(PaperSoundsEnum.interface_barfill, looped);
            AudioSource source = Playing(PaperSoundsEnum.interface_barfill).Single();
            Session.Run("wait 0.1");
            Assert.InRange(source.volume, 0.3f, 0.5f);
            Session.Run("wait 1");
            Assert.Equal(0.8f, source.volume);
            Assert.True(source.isPlaying);

            sm.Play(PaperSoundsEnum.interface_barfill);
            Assert.Equal(2, Playing(PaperSoundsEnum.interface_barfill).Length);
            sm.Stop(PaperSoundsEnum.interface_barfill, true);
            Session.Run("wait 0.1");
            Assert.InRange(source.volume, 0.2f, 0.6f);
            Session.Run("wait 0.2");
            Assert.Empty(Playing(PaperSoundsEnum.interface_barfill));
        });
    }

    /// <summary>
    /// With every source busy the next sound cuts one off; while muted, Stop leaves sounds alone.
    /// </summary>
    [Fact]
    public void AFullPoolReusesASourceAndAMutedManagerStopsNothing()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            SoundManager sm = SoundManager.Instance;
            for (int i = 0; i < 4; i++) sm.Play(PaperSoundsEnum.interface_coinsindapocket, new SoundManager.Parameters { loop = true });
            sm.Play(PaperSoundsEnum.interface_5prct);
            Assert.Equal(3, Playing(PaperSoundsEnum.interface_coinsindapocket).Length);
            Assert.Single(Playing(PaperSoundsEnum.interface_5prct));

            sm.SoundsEnabled = false;
            sm.Stop(PaperSoundsEnum.interface_coinsindapocket);
            Assert.Equal(3, Playing(PaperSoundsEnum.interface_coinsindapocket).Length);
            sm.SoundsEnabled = true;
            sm.Stop(PaperSoundsEnum.interface_coinsindapocket);
            Assert.Empty(Playing(PaperSoundsEnum.interface_coinsindapocket));
        });
    }

    /// <summary>
    /// A sample id of 1 is in the first test, which a new player skips: the Global group, Mixpanel
    /// on, then Control_5 once the tutorial is seen.
    /// </summary>
    [Fact]
    public void AFirstLaunchInitialisesFacebookAndJoinsTheGlobalGroup()
    {
        Session.Play(() =>
        {
            string log = Session.Logged(() => Session.ToMenu());
            Assert.Contains("FB: init", log);
            Assert.Contains("FB: activate app", log);
            Assert.Contains("Mixpanel: register ABGroup = Global", log);
            Assert.Contains("Mixpanel: track First time app launched", log);
            Assert.Equal("Control_5", PlayerPrefs.GetString("ABGroupe"));
            Assert.Equal(0, GameManager.instance.rewardedVideoMode);
        });
    }

    /// <summary>
    /// The sampler's stored draw picks the group at the first launch; it is stored and picked again
    /// when the menu scene loads after the tutorial.
    /// </summary>
    [Fact]
    public void TheSampleIdPicksTheABGroup()
    {
        Session.Play(() =>
        {
            Session.Launch(true, 1, 23);
            Session.Run("wait 0.1", "call Play TutoManager.Play", "wait 0.1");
            Assert.Equal("RewardedEndGame_5", AnalyticsManager.ABgroupe);
            Assert.Equal("RewardedEndGame_5", PlayerPrefs.GetString("ABGroupe"));
            Assert.Equal(2, GameManager.instance.rewardedVideoMode);
        });
    }

    /// <summary>
    /// The app leaving pauses the ads SDK; coming back resumes it and reconnects Tenjin.
    /// </summary>
    [Fact]
    public void LeavingPausesTheAdsAndComingBackResumesThemAndReconnectsTenjin()
    {
        Session.ToMenu();
        Assert.Contains("Supersonic: pause", Session.Logged(() => Session.Run("pause")));
        string log = Session.Logged(() => Session.Run("resume"));
        Assert.Contains("Supersonic: resume", log);
        Assert.Contains("Tenjin: connect", log);
    }
}
