using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class QuestTests
{
    static QuestManager Q { get { return QuestManager.instance; } }

    static int Index(Type quest) { return Q.questPrefabs.FindIndex(p => p.GetComponent<Quest>().GetType() == quest); }

    /// <summary>
    /// After 50 games, the cheat code turns missions on with these quest prefabs saved in the slots
    /// (as an earlier session would have left them).
    /// </summary>
    static void Enable(params Type[] quests)
    {
        GameManager.instance.nbParties = 50;
        for (int i = 0; i < quests.Length; i++) PlayerPrefs.SetInt("Saved_currentQuest_" + i, Index(quests[i]));
        Session.Run("type Nickname Groundcontroltomajortom", "call GameManager GameManager.CheckCheatCodes");
    }

    static string Slot(int i) { return Session.Run("print QuestSlot" + i + "/\"Quest slot(Clone)\""); }

    /// <summary>
    /// The cheat code shows no missions before 50 games; from 50 on it draws three different
    /// quests into the slots, with their progress and the "new" badge, and saves them.
    /// </summary>
    [Fact]
    public void CheatCodeEnablesThreeMissionsAfterFiftyGames()
    {
        Session.Play(() =>
        {
            Session.ToMenu(3);
            Assert.False(Session.Find("Mission").activeSelf);
            GameManager.instance.nbParties = 49;
            Session.Run("type Nickname Groundcontroltomajortom", "call GameManager GameManager.CheckCheatCodes");
            Assert.False(Session.Find("Mission").activeSelf);
            Assert.Null(Q.GetQuest(0));

            GameManager.instance.nbParties = 50;
            Session.Run("call GameManager GameManager.CheckCheatCodes");
            Assert.True(Session.Find("Mission").activeInHierarchy);
            Assert.Equal("3", Session.Run("print MissionNew/Text").Trim());
            int[] saved = Enumerable.Range(0, 3).Select(i => PlayerPrefs.GetInt("Saved_currentQuest_" + i, -1)).ToArray();
            Assert.Equal(3, saved.Distinct().Count(i => i >= 0));
            for (int i = 0; i < 3; i++)
            {
                Quest quest = Q.GetQuest(i);
                Assert.Equal(Index(quest.GetType()), saved[i]);
                Assert.Contains(quest.GetDescription() + " | 0/" + quest.GetObjectiveForDisplay() + " | " + quest.reward, Slot(i));
            }

            Q.ToggleEnable(false);
            Assert.False(Session.Find("Mission").activeSelf);
            Q.ToggleEnable(true);
            Assert.True(Session.Find("Mission").activeInHierarchy);
        });
    }

    /// <summary>
    /// A round: the recap of the open missions at its start, the validation popup when a game ends
    /// as "Bob" with a new high score, then the coins on the menu's mission panel.
    /// </summary>
    [Fact]
    public void RoundShowsRecapValidatesQuestsAndPaysOnTheMissionPanel()
    {
        Session.Play(() =>
        {
            Session.ToMenu(3);
            Enable(typeof(QuestKillNickname), typeof(QuestBeatHighScore), typeof(QuestKillXPlayer));
            Assert.Contains("Play as Bob | 0/1 | 200", Slot(0));
            PlayerPrefs.SetString("LastDayPlayed", "not a date");
            Session.Run("type Nickname Bob", "call GameManager GameManager.StartGame", "wait 0.2");
            string recap = Session.Run("print \"Quest recap popup(Clone)\"");
            Assert.Contains("(active): Play as Bob | Beat your high score | Kill 5 players", recap);

            Session.Run("swipe 0 100", "wait 12");
            Assert.Contains("(active)", Session.Run("print GameOverPanel"));
            Assert.Equal(DateTime.Now.ToShortDateString(), PlayerPrefs.GetString("LastDayPlayed"));
            Assert.Throws<Exception>(() => Session.Find("Quest recap popup(Clone)"));
            Session.Run("tap", "wait 0.1");
            Assert.Equal("Quest valid popup(Clone) (active): Play as Bob", Session.Run("print \"Quest valid popup(Clone)\"").Trim());
            Assert.True(Q.GetQuest(0).isAlreadyValidated() && Q.GetQuest(1).isAlreadyValidated());
            Assert.False(Q.GetQuest(2).isAlreadyValidated());

            Session.Run("wait 1.2");
            int coins = GameManager.instance.coins;
            Assert.Contains("Play as Bob | 1/1 | 200", Slot(0));
            Session.Run("wait 3");
            Assert.Equal(coins + 300, GameManager.instance.coins);
            Assert.True(Session.Find("QuestSlot0/Quest slot(Clone)/Tick").activeSelf);
            Assert.Throws<Exception>(() => Session.Find("Quest valid popup(Clone)"));

            Session.Run("call GameManager GameManager.StartGame", "wait 0.2");
            Assert.Equal("Quest recap popup(Clone) (active): Kill 5 players", Session.Run("print \"Quest recap popup(Clone)\"").Trim());
        });
    }

    /// <summary>
    /// A validated quest stays while its reward is unpaid or on the day it was validated; on a
    /// later day (its stored date moved back) a relaunch replaces it with another quest.
    /// </summary>
    [Fact]
    public void PaidQuestIsReplacedOnALaterDay()
    {
        Session.Play(() =>
        {
            Session.ToMenu(1);
            Enable(typeof(QuestKillNickname), typeof(QuestBeatHighScore), typeof(QuestKillXPlayer));
            Q.AddData("lastNicknameUsed", "Bob");
            Quest quest = Q.GetQuest(0);
            string yesterday = DateTime.Now.AddDays(-1).ToShortDateString();
            PlayerPrefs.SetString(quest.sId + "_validated", yesterday);
            Q.UpdateQuestsDatas();
            Assert.Same(quest, Q.GetQuest(0));

            int coins = GameManager.instance.coins;
            Session.Run("call UIManager UIManager.OpenCloseMission", "wait 2");
            Assert.Equal(coins + 200, GameManager.instance.coins);
            PlayerPrefs.SetString(quest.sId + "_validated", DateTime.Now.ToShortDateString());
            Q.UpdateQuestsDatas();
            Assert.Same(quest, Q.GetQuest(0));

            PlayerPrefs.SetString(quest.sId + "_validated", yesterday);
            PlayerPrefs.Save();
            Session.Launch(false, 1);
            Enable();
            Assert.Equal("QuestBeatHighScore1", Q.GetQuest(0).sId);
            Assert.Equal("QuestKillXPlayer5", Q.GetQuest(1).sId);
            Assert.IsNotType<QuestKillNickname>(Q.GetQuest(2));
            Assert.Equal("1", Session.Run("print MissionNew/Text").Trim());
            Assert.Equal(Index(Q.GetQuest(2).GetType()), PlayerPrefs.GetInt("Saved_currentQuest_2"));

            // The quest drawn next is another objective of the kill quest, which shares its counter.
            Q.IncrementPersistantCounter("kills", 3);
            GameObject tenKills = Object.Instantiate(Q.questPrefabs[Index(typeof(QuestKillXPlayer))]);
            tenKills.GetComponent<Quest>().objective = 10;
            for (int i = 0; i < Q.questPrefabs.Count; i++) if (i != PlayerPrefs.GetInt("Saved_currentQuest_1")) Q.questPrefabs[i] = tenKills;
            PlayerPrefs.SetString(Q.GetQuest(0).sId + "_validated", yesterday);
            PlayerPrefs.SetInt(Q.GetQuest(0).sId + "_rewarded", 1);
            Q.UpdateQuestsDatas();
            Assert.Equal("QuestKillXPlayer10", Q.GetQuest(2).sId);
            Assert.Equal(3, Q.GetPersistantCounter("kills"));
        });
    }

    /// <summary>
    /// The quest classes' rules, fed through QuestManager: counters that add up, last values,
    /// exact percentages, names, avatar lists, kills and score together, scores kept until saved,
    /// the hour of play; keys no current quest uses are not kept.
    /// </summary>
    [Fact]
    public void QuestClassesValidateOnTheirOwnRules()
    {
        Session.Play(() =>
        {
            Session.ToMenu(1);
            Enable(typeof(QuestKillXPlayer), typeof(QuestMakeXTurn), typeof(QuestDieAtPc));
            Q.AddData("ShopOpen", 1);
            Assert.Equal(0, Q.GetData("ShopOpen"));
            Check(0, () => Q.IncrementPersistantCounter("kills", 4), () => Q.IncrementPersistantCounter("kills", 1));
            Check(1, () => Q.AddData("NbTurnTail", 9), () => Q.AddData("NbTurnTail", 10));
            Check(2, () => Q.AddData("GameEndScore", 384), () => Q.AddData("GameEndScore", 320));

            Session.Launch(false, 1);
            Enable(typeof(QuestKillNickname), typeof(QuestDieWithAvatar), typeof(QuestPacifist));
            Check(0, () => Q.AddData("lastNicknameUsed", "Alice"), () => Q.AddData("lastNicknameUsed", "Bob"));
            Check(1, () => Q.AddData("AvatarUsed", "id_NINJA"), () => Q.AddData("AvatarUsed", "id_CAT"));
            Check(2, () => { Q.AddData("killsForPacifist", 1); Q.AddData("scoreForPacifist", 320); }, () => Q.AddData("killsForPacifist", 0));

            Session.Launch(false, 1);
            Enable(typeof(QuestDoXPc), typeof(QuestPlayBetweenXhAndYh), typeof(QuestOpenShop));
            Check(0, () => Q.IncrementTemporaryData("score", 1280), () => Q.SaveTemporaryData("score"));
            Assert.NotEqual(DateTime.Now.Hour + "h", Q.GetQuest(1).GetDescription().Split(' ')[2]);
            PlayerPrefs.SetInt("QuestHour", DateTime.Now.Hour);
            Check(1, () => Q.AddData("GameEndScore", 0), () => Q.AddData("GameEndScore", 10));
            Check(2, () => { }, () => Q.AddData("ShopOpen", 1));
        });
    }

    static void Check(int slot, Action notYet, Action enough)
    {
        Quest quest = Q.GetQuest(slot);
        notYet();
        Assert.False(quest.IsValid(), quest.sId);
        enough();
        Assert.True(quest.isAlreadyValidated(), quest.sId);
    }
}
