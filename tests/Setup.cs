using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

// The engine stand-in is one world per process: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Setup
{
    /** Saves go to a folder of the test run, not the player's. */
    [ModuleInitializer]
    internal static void Init()
    {
        // The process id keeps concurrent test runs from sharing one save folder.
        var data = Path.Combine(Path.GetTempPath(), "offroad-tests-" + Environment.ProcessId);
        Directory.CreateDirectory(data);
        // A module initializer runs before any test code, so every save path sees this folder.
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", data);
    }
}
