using System;
using System.IO;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the host afresh for one test, with its own device storage, and keeps the game's log.
/// </summary>
public class Play : IDisposable
{
	public readonly StringBuilder Log = new StringBuilder();
	public readonly string Folder = Path.Combine(Path.GetTempPath(), "mech-test-" + Guid.NewGuid().ToString("N"));

	public Play(bool bBoot = true)
	{
		Directory.CreateDirectory(Folder);
		EngineHost.Reset();
		EngineHost.PlayerPrefsPath = Path.Combine(Folder, "playerprefs.txt");
		EngineHost.Log = line => Log.AppendLine(line);
		if (bBoot)
			Shell.Boot();
	}

	public string Do(string command)
	{
		return Shell.Run(command);
	}

	public void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(Folder, true);
	}
}
