/*
 * Builds a pawn's visual model in Awake. It instantiates meshModel under this object, puts the
 * whole hierarchy on the pawn layer and optionally turns it. It then attaches the animation-event
 * messenger, the face setup and, when the NPC skin names a weapon, a weapon attachment, records
 * the animation folder paths and raises PawnMeshAttached.
 */
using UnityEngine;

public class PawnSetup : MonoBehaviour {

	public GameObject meshModel;
	public GameObject faceModel;
	public string facialAnimationModel;
	public string animationModel;
	public bool noInitialRotation = false;
	public bool disableWeapon = false;
	
	public string facialAnimationFolder { get; set; }
	public string animationFolder { get; set; }

	void Awake () 
	{
		// generate mesh model
		if( meshModel )
		{
			GameObject instantiation = (GameObject)Instantiate(meshModel);
			// The prefab's local rotation is saved and restored because assigning a parent keeps
			// the world rotation instead.
			Quaternion tmpQuat = instantiation.transform.localRotation;
			instantiation.transform.parent = transform;
			instantiation.transform.localRotation = tmpQuat;

			// layer
			int layerPawn = Tweakables.layerPawn;
			instantiation.layer = layerPawn;			
			foreach( Transform child in instantiation.GetComponentsInChildren<Transform>(true) )
			{
				child.gameObject.layer = layerPawn;
			}
			
			Pawn pawn = gameObject.GetComponent<Pawn>();
			if(!noInitialRotation)
			{
				instantiation.transform.Rotate(new Vector3(0, 90, pawn.pawnAngle));
			}

			// manage animation event
			instantiation.AddComponent<PawnAnimEventMessenger>();

			// face
			if( faceModel )
			{
				PawnCharacterSetup characterSetup = instantiation.AddComponent<PawnCharacterSetup>();
				if( characterSetup )
				{
					characterSetup.facePrefab = faceModel;	
				}
			}

			// weapon
			if( pawn != null && !disableWeapon )
			{
				SkinInfo skinInfo = GameParameters.GetInstance().GetSkinInfoForNPC(pawn.pawnName);
				if( skinInfo != null && !string.IsNullOrEmpty(skinInfo.weaponName) )
				{
					instantiation.AddComponent<WeaponAttachement>();
				}
			}
		}
		else
		{
			Debug.LogWarning("MeshModel missing for " + gameObject.ToString());
		}

		// anim controller loading
		facialAnimationFolder = "Artworks/Character/" + facialAnimationModel + "/_Anm";
		animationFolder = "Artworks/Character/" + animationModel + "/_Anims";

		GameEventManager.PawnMeshAttached(gameObject);
	}
}
