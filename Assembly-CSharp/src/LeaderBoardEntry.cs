/// <summary>
/// Carries a status code, passed to the base constructor, plus a leaderboard the constructor stores
/// and LeaderBoard exposes read-only.
/// </summary>
public class LeaderBoardEntry : StatusCode
{
		private GPLeaderBoard leaderBoard;

		public LeaderBoardEntry (GPLeaderBoard leaderBoard, string code)
			: base (code)
		{
				this.SetInfo (leaderBoard);
		}

		private void SetInfo (GPLeaderBoard leaderBoard)
		{
				this.leaderBoard = leaderBoard;
		}

		public GPLeaderBoard LeaderBoard {
				get {
						return this.leaderBoard;
				}
		}
}
