// The art the assets would hold, as blank placeholders: a 1x1 white texture, plain materials on it, a 2D Toolkit
// sprite collection of one unit square and an animation library without clips. Prefabs live under one inactive,
// kept-on-load object, as assets stay out of the scene.
using UnityEngine;

public static class PlaceholderArt
{
	static Texture2D s_texture;
	static GameObject s_prefabRoot;
	static tk2dSpriteCollectionData s_spriteCollection;
	static tk2dSpriteAnimation s_spriteAnimation;

	//////////
	public static Texture2D texture
	{
		get
		{
			if (s_texture == null)
			{
				s_texture = new Texture2D(1, 1);
				s_texture.name = "blank";
				s_texture.SetPixels(new Color[] { Color.white });
				s_texture.Apply();
			}
			return s_texture;
		}
	}

	//////////
	public static Material material(string _name)
	{
		Material material = new Material(Shader.Find("Unlit/Transparent"));
		material.name = _name;
		material.mainTexture = texture;
		return material;
	}

	//////////
	// A prefab object: out of the scene (under an inactive holder), so it neither wakes nor shows until copied.
	public static GameObject prefab(string _name)
	{
		if (s_prefabRoot == null)
		{
			s_prefabRoot = new GameObject("assets (prefabs)");
			s_prefabRoot.SetActive(false);
			Object.DontDestroyOnLoad(s_prefabRoot);
		}
		GameObject gameObject = new GameObject(_name);
		gameObject.transform.parent = s_prefabRoot.transform;
		return gameObject;
	}

	//////////
	// A child object of a prefab, at a local position.
	public static GameObject child(GameObject _parent, string _name, Vector3 _localPosition)
	{
		GameObject gameObject = new GameObject(_name);
		gameObject.transform.parent = _parent.transform;
		gameObject.transform.localPosition = _localPosition;
		gameObject.layer = _parent.layer;
		return gameObject;
	}

	//////////
	public static tk2dSpriteCollectionData spriteCollection
	{
		get
		{
			if (s_spriteCollection == null)
			{
				tk2dSpriteDefinition square = new tk2dSpriteDefinition();
				square.name = "blank";
				square.positions = new Vector3[] { new Vector3(-0.5f, -0.5f, 0f), new Vector3(0.5f, -0.5f, 0f), new Vector3(-0.5f, 0.5f, 0f), new Vector3(0.5f, 0.5f, 0f) };
				square.uvs = new Vector2[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f) };
				square.indices = new int[] { 0, 3, 1, 2, 3, 0 };
				square.material = material("sprite atlas");
				s_spriteCollection = prefab("sprite collection").AddComponent<tk2dSpriteCollectionData>();
				s_spriteCollection.spriteDefinitions = new tk2dSpriteDefinition[] { square };
			}
			return s_spriteCollection;
		}
	}

	//////////
	public static tk2dSpriteAnimation spriteAnimation
	{
		get
		{
			if (s_spriteAnimation == null)
			{
				s_spriteAnimation = prefab("sprite animations").AddComponent<tk2dSpriteAnimation>();
			}
			return s_spriteAnimation;
		}
	}

	//////////
	// A 2D Toolkit sprite child drawing the blank square; _name's first letter is what the text picture shows.
	public static T sprite<T>(GameObject _parent, string _name, Vector3 _localPosition) where T : tk2dSprite
	{
		GameObject gameObject = child(_parent, _name, _localPosition);
		gameObject.AddComponent<MeshRenderer>();
		T sprite = gameObject.AddComponent<T>();
		sprite.collection = spriteCollection;
		tk2dAnimatedSprite animated = sprite as tk2dAnimatedSprite;
		if (animated != null)
		{
			animated.anim = spriteAnimation;
		}
		return sprite;
	}
}
