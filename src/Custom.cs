/*
 * Identifies a level that comes either from a baked level asset or from a community file on disk.
 * The struct derives an id, a log name and a log context from whichever source is set, and the
 * package wins when both are set.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

public class BakedLevel : ScriptableObject {
	public Factory.Data.Level data;
}

public struct LevelFile {
	public BakedLevel package;
	public FileInfo community;

	public string id {
		get {
			if (package) return package.name;
			if (community != null) return community.nameWithoutExtension();
			// A default struct with neither source set throws from all three properties.
			throw new Exception($"LevelFile must have either an editor, package or community file set.");
		}
	}

	public string logName {
		get {
			if (package) return package.name;
			if (community != null) return community.FullName;
			throw new Exception($"LevelFile must have either an editor, package or community file set.");
		}
	}

	public UnityEngine.Object logContext {
		get {
			if (package) return package;
			// A community file has no Unity object, so logs get no context.
			if (community != null) return null;
			throw new Exception($"LevelFile must have either an editor, package or community file set.");
		}
	}
}
