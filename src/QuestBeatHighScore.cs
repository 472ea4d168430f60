/// <summary>
/// Compares a persistent high-score-beaten counter to the objective.
/// </summary>
public class QuestBeatHighScore : Quest {

	public override void SetKeysToUse ()
	{
		keysToUse.Add("HighScoreBeaten");
	}

	public override int GetRealCurrentState ()
	{
		return QuestManager.instance.GetPersistantCounter("HighScoreBeaten");
	}
}
