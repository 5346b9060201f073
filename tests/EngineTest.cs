using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of the tests: a fresh engine stand-in and user data folder for each test, frames run at
/// 60 per second.
/// </summary>
public abstract class EngineTest : IDisposable
{
	protected readonly string m_userData;

	protected EngineTest()
	{
		EngineHost.Reset();
		GooglePlayDownloader.runningOnAndroid = false;
		m_userData = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(m_userData);
		Application.persistentDataPath = m_userData;
	}

	protected void RunFrames(int _count)
	{
		for (int i = 0; i < _count; ++i)
		{
			EngineHost.RunFrame(1f / 60f);
		}
	}

	public virtual void Dispose()
	{
		EngineHost.Reset();
		Directory.Delete(m_userData, true);
	}
}
