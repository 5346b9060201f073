/*
 * Keeps a scene name that can be loaded additively and later unloaded, with a static list of the
 * scenes marked as loaded. load starts the async load on a shared proxy behaviour. The scene's
 * LoadableSceneRoot then finds its entry through registerRoot, and activate and unload act through
 * that root.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;

[Serializable]
public class LoadableScene : SceneReference 
{
	//////////
	// LOADED SCENE STACK
	private static readonly List<LoadableScene> loadedScenes = new List<LoadableScene>();

	//////////
	// LOADING
	AsyncOperation loadOperation;

	public bool loaded {get; private set;}
	public bool loading {get {return loadOperation != null;}}

	public Coroutine load() {
		if(loaded) {
			return null;
		}

		// The scene is marked loaded before the async load finishes, so a second call returns null
		// and isLoaded reports true even mid-load.
		loaded = true;
		loadedScenes.Add(this);

		MonoBehaviourProxy.init();
		return MonoBehaviourProxy.instance.StartCoroutine(loadCoroutine());
	}

	private IEnumerator loadCoroutine() {
		var t0 = DateTime.Now;
		loadOperation = Application.LoadLevelAdditiveAsync(name);

		yield return loadOperation;

		loadOperation = null;
		var ts = DateTime.Now - t0;
		DebugExt.LogTime("scene '{0}' loaded in {1:ss.ff} s", name, new DateTime(ts.Ticks));
	}

	//////////
	// UNLOADING
	public void unload() {
		if(!loaded) {
			return;
		}

		loaded = false;
		loadedScenes.Remove(this);

		if(root) {
			root.unload();
			root = null;
		}
	}

	//////////
	// IS LOADED
	public static bool isLoaded(SceneReference _scene) {
		return loadedScenes.Exists(l=>l.name == _scene.name);
	}

	//////////
	// NOTIFICATION BY ROOT OBJECT (LoadableSceneRoot)
	public LoadableSceneRoot root {get; private set;}

	public static LoadableScene registerRoot(LoadableSceneRoot _root) {
		// Entries are matched by name; once a root is registered, later roots are ignored but
		// still get the scene back.
		LoadableScene scene = loadedScenes.Find(l=>l.name == _root.scene.name);
		if(scene == null)
			return null;

		if(scene.root != null) {
			return scene;
		}

		scene.root = _root;
		return scene;
	}

	//////////
	// ACTIVATION
	public void activate() {
		if(!loaded)
			return;

		if(!root) {
			return;
		}

		DebugExt.LogTime("scene '{0}' activating", name);

		root.activate();
	}
}

[Serializable]
public class SceneReference {
	public UnityEngine.Object scene;
	public string name;
}
