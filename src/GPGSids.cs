/*
 * Holds string identifiers for eight per-beast leaderboards, one challenge-rank leaderboard and
 * five achievements; nothing in the class reads them.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class GPGSids
{
	#region var
	/// <summary>
	/// As const fields, these values are compiled into each place that uses them.
	/// </summary>
	public const string leaderboard_frogzard = "YOUR_LEADERBOARD_FROGZARD_ID";

	public const string leaderboard_kartherax = "YOUR_LEADERBOARD_KARTHERAX_ID";

	public const string leaderboard_toxic_mantis = "YOUR_LEADERBOARD_TOXIC_MANTIS_ID";

	public const string leaderboard_salamancer = "YOUR_LEADERBOARD_SALAMANCER_ID";

	public const string leaderboard_bionic_bunny = "YOUR_LEADERBOARD_BIONIC_BUNNY_ID";

	/// <summary>
	/// Achievement and leaderboard entries are mixed, so the name prefix tells each one's kind.
	/// </summary>
	public const string achievement_achievement_test_1 = "YOUR_ACHIEVEMENT_TEST_1_ID";

	public const string leaderboard_biohazard = "YOUR_LEADERBOARD_BIOHAZARD_ID";

	public const string leaderboard_carnax_jr = "YOUR_LEADERBOARD_CARNAX_JR_ID";

	public const string leaderboard_baby_yeti = "YOUR_LEADERBOARD_BABY_YETI_ID";

	/// <summary>
	/// The only leaderboard not tied to a beast; the other eight match the beasts named in
	/// BeastSkin.Type.
	/// </summary>
	public const string leaderboard_challenge_rank = "YOUR_LEADERBOARD_CHALLENGE_RANK_ID";

	public const string achievement_test_achievement_2 = "YOUR_ACHIEVEMENT_TEST_2_ID";

	public const string achievement_test_achievement_3 = "YOUR_ACHIEVEMENT_TEST_3_ID";

	public const string achievement_test_achievement_4 = "YOUR_ACHIEVEMENT_TEST_4_ID";

	public const string achievement_test_achievement_5 = "YOUR_ACHIEVEMENT_TEST_5_ID";
	#endregion
}
