using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	// The engine stand-in keeps one world and one PlayerPrefs file: every test runs in one
	// fresh data folder, one at a time.
	static class TestEnv
	{
		[ModuleInitializer]
		internal static void Init()
		{
			string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		}
	}
}
