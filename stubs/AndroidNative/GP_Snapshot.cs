// Stand-in for the Android plug-in's saved-game data types: GP_Snapshot, GP_SnapshotMeta, GP_SnapshotConflict.
public class GP_Snapshot
{
	public GP_SnapshotMeta meta;
	public string stringData;
}

public class GP_SnapshotMeta
{
	public string Title;
}

public class GP_SnapshotConflict
{
	public readonly GP_Snapshot Snapshot;
	public readonly GP_Snapshot ConflictingSnapshot;

	public GP_SnapshotConflict(GP_Snapshot snapshot, GP_Snapshot conflictingSnapshot)
	{
		Snapshot = snapshot;
		ConflictingSnapshot = conflictingSnapshot;
	}

	public void Resolve(GP_Snapshot snapshot)
	{
		GooglePlaySavedGamesManager.Resolve(snapshot);
	}
}
