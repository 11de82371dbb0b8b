/// <summary>
/// Status result holding a public quest card, which GetQuest returns as is.
/// </summary>
public class QuestProvider : StatusCode
{
		public ImageCard CurrentQuest;

		public ImageCard GetQuest ()
		{
				return this.CurrentQuest;
		}

		public QuestProvider (string code)
			: base (code)
		{
		}
}
