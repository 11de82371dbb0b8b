/// <summary>
/// Status result with a public score field the constructor never assigns.
/// </summary>
public class ScoreHolder : StatusCode
{
		public GPScore Score;

		public ScoreHolder (string code)
			: base (code)
		{
		}
}
