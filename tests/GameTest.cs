using System;
using System.IO;
using AdNetworkStandIn;
using Facebook.Unity;
using UnityEngine.Purchasing;

/// <summary>
/// Base of the tests: a fresh data folder (GAME_DATA_DIR) per test, the outside services' stand-ins cleared, then
/// the game launched as the example launches it (ExampleHost.Boot). Dispose deletes the folder.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string DataDir;

	protected GameTest()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
		FB.ResetForTest();
		AdNetwork.ResetForTest();
		StandInStore.ResetForTest();
		ExampleHost.Boot();
	}

	/// <summary>Runs one typed command and returns the screen.</summary>
	protected static string Run(string command) { return ExampleHost.Run(command); }

	protected static string Screen() { return ExampleHost.Screen(); }

	public virtual void Dispose()
	{
		try { Directory.Delete(DataDir, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
	}
}
