/*
 * Holds two conflicting snapshots and reports the chosen one to a native bridge as an index: 0 for
 * the primary, 1 otherwise.
 */
using System;

public class SnapshotResolver
{
		private SnapshotData primary;

		private SnapshotData secondary;

		public SnapshotResolver (SnapshotData primary, SnapshotData secondary)
		{
				this.primary = primary;
				this.secondary = secondary;
		}

		public SnapshotData Primary {
				get {
						return this.primary;
				}
		}

		public SnapshotData Secondary {
				get {
						return this.secondary;
				}
		}

		public void Resolve (SnapshotData selected)
		{
				// Any selection not equal to the primary resolves as 1, even one that is not the
				// secondary, and a null selection throws here.
				if (selected.Equals (this.primary)) {
						AN_GMSGeneralProxy.ResolveSnapshotsConflict_Bridge (0);
				} else {
						AN_GMSGeneralProxy.ResolveSnapshotsConflict_Bridge (1);
				}
		}
}
