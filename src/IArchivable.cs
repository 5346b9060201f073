using System;

/// <summary>
/// What the rewind (BtmRewind, Archive) asks of everything it records: a snapshot object that is
/// saved each frame, kept at keyframes and loaded back, with hooks around the load and while the
/// rewind is paused.
/// </summary>
public interface IArchivable
{
	bool useArchive { get; }
	Type archiveType { get; }
	int sizeOf { get; }

	object Save();
	void Save(object _frame);
	void PreLoad();
	void Load(object _frame);
	void PostLoad(object _frame);
	void Pause();
	void Unpause();
}
