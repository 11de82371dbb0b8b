/// <summary>
/// Snapshot bytes and checksum, with Metadata created empty so it starts non-null.
/// </summary>
public class SnapshotData {
	public SnapshotMetadata Metadata;

	public byte[] Content;

	public string Checksum;

	public SnapshotData() : base()  {
		this.Metadata = (new SnapshotMetadata());
	}
}
