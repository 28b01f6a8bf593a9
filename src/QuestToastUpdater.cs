using System.Collections.Generic;

/// <summary>
/// Quest texts waiting to be shown as a toast. The quests add to it when a quest reaches its goal.
/// </summary>
public class QuestToastUpdater
{
	public static List<string> listText = new List<string>();
}
