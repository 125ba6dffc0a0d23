using System;
using System.IO;
using UnityEngine;

/// <summary>Each test starts from a clean engine with its own save folder.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Engine.Reset(DataPath);
    }

    public virtual void Dispose()
    {
        Engine.Reset(DataPath);
        if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
    }
}
