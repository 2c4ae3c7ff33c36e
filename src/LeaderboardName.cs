public enum LeaderboardName
{
	leaderboard_Normal
}
