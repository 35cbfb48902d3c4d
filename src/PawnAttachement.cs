/*
 * At Start, finds the named bone under this transform and instantiates the prefab as its child
 * with the given local position and rotation offsets, logging a warning for each missing piece.
 */
using UnityEngine;

public class PawnAttachement : MonoBehaviour 
{
	// Gameobject prefab to attach to bone
	public GameObject attachementPrefab;
	// name of the bone
	public string boneAttachementName;
	// for positioning
	public Vector3 positionOffset;
	public Vector3 rotationOffset;

	void Start () 
	{
		if(!string.IsNullOrEmpty(boneAttachementName))
		{
			Transform attachement = Helper.FindTransform(transform, boneAttachementName);
			if(attachement)
			{
				if(attachementPrefab)
				{
					GameObject attachementGo = (GameObject)Instantiate(attachementPrefab);
					attachementGo.transform.parent = attachement;
					// rotationOffset is read as Euler angles in degrees, relative to the bone.
					attachementGo.transform.localRotation = Quaternion.Euler(rotationOffset);
					attachementGo.transform.localPosition = positionOffset;
				}
				else
				{
					Debug.LogWarning(ToString() + " PawnAttachement: No attachementPrefab");
				}
			}
			else
			{
				Debug.LogWarning(ToString() + " can't find bone " + boneAttachementName);
			}
		}
		else
		{
			Debug.LogWarning(ToString() + " PawnAttachement: No boneAttachementName");
		}
	}
}
