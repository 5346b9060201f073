/*
 * A scene's root object finds its LoadableScene as it wakes and then hides itself until activate
 * enables it; unload destroys the whole root object.
 */
using UnityEngine;
using System;
using Random=UnityEngine.Random;

public class LoadableSceneRoot : BaseMonoBehaviour 
{
	public SceneReference scene;

	public LoadableScene loadedScene {get; private set;}

	public void activate() {
		gameObject.SetActive(true);
	}

	public void unload() {
		UnityEngine.Object.Destroy(gameObject);
	}

	////////// REGISTERED OBJECTS

	public UnityEngine.Object[] registeredObjects;

	public T getRegisteredObject<T>() where T: UnityEngine.Object {
		return (T)registeredObjects.Find(o=>o is T);
	}

	////////// UNITY
	
	protected void Awake() {
		loadedScene = LoadableScene.registerRoot(this);
		gameObject.SetActive(false);
	}
}
