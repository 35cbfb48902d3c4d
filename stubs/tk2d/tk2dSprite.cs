// Stand-in for the 2D sprite kit's sprite component (tk2dSprite) and its sprite collection.
// The art is not shipped: a collection hands out ids for the names it is asked, and a sprite keeps
// its id, colour and scale without drawing anything.
using System.Collections.Generic;
using UnityEngine;

public class tk2dSpriteCollectionData
{
	List<string> spriteNames = new List<string>();

	public int GetSpriteIdByName(string name)
	{
		int id = spriteNames.IndexOf(name);
		if (id < 0)
		{
			spriteNames.Add(name);
			id = spriteNames.Count - 1;
		}
		return id;
	}
}

public class tk2dSprite : MonoBehaviour
{
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	tk2dSpriteCollectionData collection;

	public tk2dSpriteCollectionData Collection
	{
		get
		{
			if (collection == null)
			{
				collection = new tk2dSpriteCollectionData();
			}
			return collection;
		}
	}

	/// <summary>
	/// Local bounds of the sprite's mesh; empty, as there is no art.
	/// </summary>
	public Bounds GetBounds()
	{
		return new Bounds(Vector3.zero, Vector3.zero);
	}

	/// <summary>
	/// Local bounds of the whole sprite image, trimmed space included; empty, as there is no art.
	/// </summary>
	public Bounds GetUntrimmedBounds()
	{
		return new Bounds(Vector3.zero, Vector3.zero);
	}
}
