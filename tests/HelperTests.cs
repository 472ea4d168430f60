using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The decor and small helpers as the Main scene places them.
/// </summary>
public class HelperTests
{
    // An explosion (a particle system that removes itself) at that spot.
    static bool ExplosionAt(Vector3 at)
    {
        foreach (ParticleSystemAutoDestroy p in Object.FindObjectsOfType<ParticleSystemAutoDestroy>())
            if (p.name == "Explosion(Clone)" && p.transform.position == at) return true;
        return false;
    }

    [Fact]
    public void TheCameraFollowsTheHumanAndItsDeathSplashesAndExplodes()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            Session.Run("call GameManager GameManager.StartGame", "wait 0.5");
            Player human = CellManager.instance.mainPlayer.GetComponent<Player>();
            Transform cam = Camera.main.transform;
            Assert.Equal(human.transform.position.x, cam.position.x);
            Assert.Equal(human.transform.position.y, cam.position.y);
            Assert.Equal(-10f, cam.position.z);

            Vector3 at = human.transform.position;
            human.Die(true, false);
            Image blood = Session.Find("Blood").GetComponent<Image>();
            Session.Run("wait 0.25");
            Assert.True(blood.enabled);
            Assert.Equal(0.15f, blood.color.a, 2);
            Assert.True(ExplosionAt(at));
            Session.Run("wait 1");
            Assert.False(blood.enabled);
            Assert.False(ExplosionAt(at));

            Explosion.instance.SpawnExplosionAt(new Vector3(-5, -5, 0));
            Session.Run("wait 0.1");
            Assert.True(ExplosionAt(new Vector3(-5, -5, 0)));
        });
    }

    /// <summary>
    /// The Play button pulses, the board's backdrop gets its gradient, coins are grouped by three.
    /// </summary>
    [Fact]
    public void TheMenuDecorAndTheCoinCounter()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            Transform play = Session.Find("Menu/Play").transform;
            Session.Run("wait 1.3");
            Assert.InRange(play.localScale.x, 1.04f, 1.05f);
            Session.Run("wait 1.5");
            Assert.InRange(play.localScale.x, 1f, 1.01f);

            Color[] colors = Session.Find("Board background").GetComponent<MeshFilter>().mesh.colors;
            Color top;
            ColorUtility.TryParseHtmlString("#ABF8E3", out top);
            Assert.Equal(top, colors[1]);

            GameManager.instance.coins = 1234567;
            UIManager.instance.UpdateCoinsCounter();
            Assert.Equal("1 234 567 ", Session.Run("print NbCoins").TrimEnd('\n'));
        });
    }

    /// <summary>
    /// In a round the leader's crown pulses and the score log records each player every second;
    /// the shop's Restore button, for Apple builds, is hidden on Android.
    /// </summary>
    [Fact]
    public void TheCrownPulsesTheScoresAreLoggedAndRestoreIsHiddenOnAndroid()
    {
        Session.Play(() =>
        {
            Session.ToMenu();
            Session.Run("call GameManager GameManager.StartGame", "wait 0.1");
            Player leader = GameManager.instance.GetPlayers()[0];
            Assert.True(leader.crown.activeSelf);
            Session.Run("wait 1");
            Assert.InRange(leader.crown.transform.localScale.y, 1.01f, 1.05f);
            Hashtable scores = (Hashtable)Log.instance.datas[leader.playerId];
            int logged = scores.Count;
            Session.Run("wait 2");
            Assert.Equal(logged + 2, scores.Count);
            Assert.Equal(leader.score, scores[Mathf.FloorToInt(Time.timeSinceLevelLoad)]);

            Session.Run("call UIManager UIManager.ShowBoutique", "wait 0.1");
            Assert.False(Session.Find("Restore").activeSelf);
        });
    }
}
