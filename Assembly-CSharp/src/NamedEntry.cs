/// <summary>
/// Status result with a caption; the captioned constructor passes ErrorCode.cga, the parameterless
/// one ErrorCode.car and leaves Caption empty.
/// </summary>
public class NamedEntry : StatusCode
{
		public string Caption {
				get {
						return this.caption;
				}
		}

		private string caption = string.Empty;

		public NamedEntry (string caption)
			: base (ErrorCode.cga)
		{
				this.caption = caption;
		}

		public NamedEntry ()
			: base (ErrorCode.car)
		{
		}
}
