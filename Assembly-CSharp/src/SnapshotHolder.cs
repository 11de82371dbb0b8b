/// <summary>
/// StatusCode result whose SnapshotData stays null until SetSnapShot stores it for the Snapshot
/// getter.
/// </summary>
public class SnapshotHolder : StatusCode {
	private SnapshotData snapshot;

	public SnapshotHolder(string a) : base(a) {
	}

	public void SetSnapShot(SnapshotData a) {
		this.snapshot = a;
	}

	public SnapshotData Snapshot {
		get {
			return this.snapshot;
		}
	}
}
