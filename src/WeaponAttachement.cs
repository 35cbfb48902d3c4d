/*
 * Replaces the weapon model held under this transform. SetupWeapon removes any previous instance,
 * loads the named prefab from Resources, parents it here and resets its local transform. If the
 * weapon has an Animation and this object's parent has a PawnAnimControllerBase, it hands that
 * animation and its model name to the controller.
 */
using UnityEngine;

public class WeaponAttachement : MonoBehaviour
{
	GameObject weaponGo;
	public static string weaponPath = "Artworks/Weapon/";
	public string weaponName;
	public string weaponAnimModel;
	
	public void SetupWeapon(string weaponName_)
	{
		weaponName = weaponName_;		
		weaponAnimModel = null;
		if(weaponGo != null)
		{
			// Detached before Destroy, which is deferred to the end of the frame, so the old
			// weapon leaves the hierarchy at once.
			weaponGo.transform.parent = null;
			Destroy(weaponGo);
		}
		
		// An empty name only removes the current weapon and leaves weaponAnimModel null.
		if(!string.IsNullOrEmpty(weaponName))
		{			
			// The prefab sits in a folder of its own name; "Sword" loads
			// Artworks/Weapon/Sword/Sword.
			string weaponResPath = weaponPath + weaponName + "/" + weaponName;
			Object weaponPrefab = Resources.Load(weaponResPath);
			if(weaponPrefab)
			{
				weaponGo = (GameObject)Instantiate(weaponPrefab);
				
				if(weaponGo != null)
				{
					weaponGo.transform.parent = transform;
					
					Animation anim = weaponGo.GetComponent<Animation>();
					if( anim)
					{
						PawnAnimControllerBase animController = transform.parent.GetComponent<PawnAnimControllerBase>();						
						if(animController)
						{
							WeaponSetup weaponSetup = weaponGo.GetComponent<WeaponSetup>();
							if(weaponSetup != null)
							{		
								if(string.IsNullOrEmpty(weaponSetup.animationModel) == false)
								{
									weaponAnimModel = weaponSetup.animationModel;
								}
							}
							else
							{
								Logger.LogError(Logger.Mask_Pawn, "Weapon " + weaponName + " doesn't have WeaponSetup component. Please re-create prefab.");
							}
							
							//no weapon animationModel: use weaponName (this doesnt happen normally)
							if(string.IsNullOrEmpty(weaponAnimModel) == true)
							{
								weaponAnimModel = weaponName;
							}						
							
							animController.weaponAnimationComponent = anim; 
							animController.weaponAttachement = this; 
							animController.LoadWeaponAnims(anim);
						}
					}			
					weaponGo.transform.localRotation = Quaternion.identity;
					weaponGo.transform.localPosition = Vector3.zero;
					weaponGo.transform.localScale = Vector3.one;
				}
			}
			else
			{
				Logger.Log(Logger.Mask_Pawn, "Invalid prefab at " + weaponResPath, this.gameObject);
			}
		}
	}
}
