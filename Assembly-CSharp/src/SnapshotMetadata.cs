/// <summary>
/// Title, path and label strings for a snapshot, with creation and update times stored as longs.
/// </summary>
public class SnapshotMetadata {
	public string Title;

	public string Path;

	public string Label;

	public long CreatedAt;

	public long UpdatedAt;
}
