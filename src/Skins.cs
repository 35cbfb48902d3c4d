/*
 * Swaps a pawn's textures and weapon to match a named skin. Awake subscribes to two global events.
 * When the mesh-attached event arrives for this object, OnPawnMeshAttached caches the skinned mesh
 * renderer, builds the texture folder, marks the component ready and requests a starting skin.
 * Enemies take it from NPC skin data, other pawns from player parameters. That request comes back
 * through OnSkinChangeRequest to SetSkin, which matches each listed texture name to a Body, Hair
 * or Skin material by substring and assigns the loaded texture. Before the mesh event, SetSkin
 * only logs a warning.
 */
using UnityEngine;

public class Skins : MonoBehaviour
{
	#region Variables
	//----------------------------------------------------------
	static string[] TexturePartString = new string[] {"Body", "Hair", "Skin", "none"};
	static string GetStringForTexturePart(TexturePart tp)
	{
		return TexturePartString[(int)tp];
	}
	Pawn pawn 						{get;set;}
	SkinnedMeshRenderer skinnedMeshRenderer		{get;set;}
	string textureFolder			{get;set;}
	bool isReady					{get;set;}
	string currentSkin				{get;set;}
	public static int skinIndex		= 1;
	//----------------------------------------------------------
	enum TexturePart
	{
		Body,
		Hair,
		Skin,
		Count
	}
	#endregion
	
	#region Unity callbacks
	/// <summary>
	/// Awake this instance.
	/// </summary>
	void Awake()
	{
		isReady 	= false;
		pawn 		= GetComponent<Pawn>();
		GameEventManager.OnPawnMeshAttached +=OnPawnMeshAttached;
		GameEventManager.OnSkinChangeRequest +=OnSkinChangeRequest;
	}
	
	/// <summary>
	/// Unsubscribes from the game events.
	/// </summary>
	void OnDestroy()
	{
		GameEventManager.OnPawnMeshAttached -=OnPawnMeshAttached;
		GameEventManager.OnSkinChangeRequest -=OnSkinChangeRequest;
	}
	#endregion

	#region Skin handling functions
	//----------------------------------------------------------
	Material GetMaterial(GameObject gameObject, TexturePart tp)
	{
		Material result = null;
		
		if(gameObject && gameObject.renderer)
		{
			foreach(Material mat in gameObject.renderer.materials)
			{
				// The first material whose name contains the part string wins; a material named
				// "Hair_mat" matches Hair.
				if(mat.name.Contains(GetStringForTexturePart(tp)))
				{
					result = mat;
					break;
				}
			}
		}
		return result;
	}
	//----------------------------------------------------------
	TexturePart GetTexturePartFromName(string textureName)
	{
		// Count means no part matched, and SetSkin skips such textures.
		TexturePart result = TexturePart.Count;
		if(!string.IsNullOrEmpty(textureName))
		{			
			for(int i = 0; i < (int)TexturePart.Count; ++i)
			{ 
				TexturePart part = (TexturePart)(i);
				// Parts are tested in enum order, so a name containing both "Body" and "Hair"
				// resolves to Body.
				if(textureName.Contains(GetStringForTexturePart(part)))
				{
					result = part;
					break;
				}
			}
		}
		return result;
	}
	//----------------------------------------------------------
	void OnPawnMeshAttached(GameObject pawnGameObject)
	{
		// Every subscribed instance receives this event, so each ignores meshes attached to other
		// pawns.
		if( gameObject == pawnGameObject)
		{
			skinnedMeshRenderer	= GetComponentInChildren<SkinnedMeshRenderer>();
			if(skinnedMeshRenderer)
			{
				PawnSetup pawnSetup = GetComponent<PawnSetup>();
				if(pawnSetup)
				{
					// Resources.Load path prefix, so a texture "Hair_02" loads from
					// Artworks/Character/<model>/_Tex/Hair_02.
					textureFolder 		= "Artworks/Character/"  + pawnSetup.facialAnimationModel + "/_Tex/";
					isReady				= true;
					string skinName		= null;
					if(pawn.isEnemy)
					{
						SkinInfo skinInfo = GameParameters.GetInstance().GetSkinInfoForNPC(pawn.pawnName);
						if(skinInfo != null)
						{
							skinName = skinInfo.name;
						}
						if(!string.IsNullOrEmpty(skinName))
						{
							// The event returns to this component through OnSkinChangeRequest and
							// then SetSkin.
							GameEventManager.SkinChangeRequest(gameObject, skinName);
						}
					}
					else
					{
						skinName =  PlayerParameters.getInstance().GetCurrentSkinForCharacter(pawn.pawnName);
						if(!string.IsNullOrEmpty(skinName))
						{
							GameEventManager.SkinChangeRequest(gameObject, skinName);
						}
					}
				}
			}
		}
	}
	//----------------------------------------------------------
	Texture LoadTexture(string textureName)
	{
		Texture result = null;
		if(!string.IsNullOrEmpty(textureName) && isReady)
		{
			string texturePath = textureFolder + textureName;
			result = (Texture)Resources.Load(texturePath);
		}
		return result;
	}
	//----------------------------------------------------------
	public void SetSkin(string skinName)
	{
		// Asking for the skin already applied does nothing. currentSkin only changes once skin
		// data is found, so a failed request can be retried.
		if(!string.Equals(skinName, currentSkin))
		{
			if(isReady)
			{
				SkinInfo skinInfo = GameParameters.GetInstance().GetSkinInfo(pawn.pawnName, skinName);
				if(skinInfo != null)
				{
					foreach(string textureName in skinInfo.textureNameList)
					{
						TexturePart textureType = GetTexturePartFromName(textureName);
						// Names matching no part are skipped, as are parts with no matching
						// material or loadable texture, which keep their current texture.
						if(textureType != TexturePart.Count)
						{
							Material m = GetMaterial(skinnedMeshRenderer.gameObject, textureType);
							if(m != null)
							{
								Texture newTexture = LoadTexture(textureName);
								if(newTexture != null)
								{
									m.mainTexture = newTexture;
								}
							}
						}
					}
					// The weapon and blade flag change only when the skin names a weapon and a
					// WeaponAttachement exists under this pawn.
					if(!string.IsNullOrEmpty(skinInfo.weaponName))
					{
						WeaponAttachement weaponAttach = GetComponentInChildren<WeaponAttachement>();
						if(weaponAttach)
						{
							weaponAttach.SetupWeapon(skinInfo.weaponName);
							pawn.hasBladeWeapon = skinInfo.isBladeWeapon;
						}
					}
					currentSkin = skinName;
				}
				else
				{
					Debug.LogWarning("Skin "+skinName+" not found for "+pawn.pawnName);
				}
			}
			else
			{
				Debug.LogWarning(pawn.ToString() + " not ready to change skins");
			}
		}
	}
	//----------------------------------------------------------
	void OnSkinChangeRequest(GameObject go, string skinName)
	{
		if(go == gameObject)
		{
			SetSkin(skinName);
		}
	}
	#endregion
}
