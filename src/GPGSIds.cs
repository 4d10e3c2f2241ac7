/// <summary>
/// The Google Play achievement ids, by achievement index (position in achivement.xml).
/// </summary>
public static class GPGSIds
{
	public static string[] achivementList = {
		"achievement_0", "achievement_1", "achievement_2", "achievement_3", "achievement_4",
		"achievement_5", "achievement_6", "achievement_7", "achievement_8", "achievement_9",
		"achievement_10", "achievement_11", "achievement_12", "achievement_13", "achievement_14",
		"achievement_15", "achievement_16", "achievement_17", "achievement_18", "achievement_19",
		"achievement_20", "achievement_21", "achievement_22"
	};
}
