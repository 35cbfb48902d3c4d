using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// On a pawn's mesh: drives the face model that PawnCharacterSetup puts on the face bone. Facial
/// animation events name the face texture to show, loaded from the character's texture folder.
/// </summary>
public class FacialAnimation : MonoBehaviour
{
	private Renderer faceRenderer { get; set; }
	private string textureFolder { get; set; }
	private bool visible = true;
	private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

	void Awake()
	{
		// Subscribed at Awake, as the face is set up right after the mesh is instantiated.
		GameEventManager.OnFaceSetup += OnFaceSetup;
	}

	void OnDestroy()
	{
		GameEventManager.OnFaceSetup -= OnFaceSetup;
	}

	void OnFaceSetup(GameObject meshObject, GameObject faceObject)
	{
		if (meshObject == gameObject)
		{
			faceRenderer = faceObject.GetComponentInChildren<Renderer>();
			PawnSetup pawnSetup = transform.parent.GetComponent<PawnSetup>();
			textureFolder = "Artworks/Character/" + pawnSetup.facialAnimationModel + "/_Tex/";
			if (faceRenderer)
			{
				faceRenderer.enabled = visible;
			}
		}
	}

	/// <summary>
	/// The event's locator name is the face texture's name; each texture is loaded once.
	/// </summary>
	public void ChangeTexture(AnimationEventInfo animationEventInfo)
	{
		if (faceRenderer)
		{
			string textureName = animationEventInfo.locatorName;
			Texture texture;
			if (!textures.TryGetValue(textureName, out texture))
			{
				texture = (Texture)Resources.Load(textureFolder + textureName, typeof(Texture));
				textures[textureName] = texture;
			}
			if (texture)
			{
				faceRenderer.material.mainTexture = texture;
			}
			else
			{
				Debug.LogWarning("Can't load face texture " + textureFolder + textureName);
			}
		}
	}

	public void SetVisible(bool visible_)
	{
		visible = visible_;
		if (faceRenderer)
		{
			faceRenderer.enabled = visible;
		}
	}
}
