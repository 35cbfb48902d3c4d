/*
 * Attaches a face model to a character rig. Assigning facePrefab instantiates the prefab under the
 * "loc_face" bone, zeroes its local offset and rotation, puts it on the pawn layer and raises
 * GameEventManager.FaceSetup.
 */
using UnityEngine;

public class PawnCharacterSetup : MonoBehaviour {
	
	private GameObject		_facePrefab = null;
	public GameObject		facePrefab
	{ 
		get {
			return _facePrefab;
		}
		set {
			_facePrefab = value;
			// Null only clears the stored prefab and leaves any attached face in place; each
			// non-null assignment adds another face rather than replacing one.
			if (_facePrefab)
			{
				string locatorName = "loc_face"; // face bone name
				Transform locator = Helper.FindTransform(transform, locatorName);
				if (locator)
				{
					GameObject face = (GameObject)Instantiate(_facePrefab);
					if (face)
					{
						face.transform.parent = locator;
						face.transform.localPosition = Vector3.zero;
						face.transform.localEulerAngles = Vector3.zero;
						face.layer = Tweakables.layerPawn;
						GameEventManager.FaceSetup(gameObject, face);
					}
					else
					{
						Debug.LogWarning("Error instantiating " + _facePrefab); 
					}
				}
				else
				{
					Debug.LogWarning(ToString() + "Face setup problem, can't find bone " + locatorName); 
				}
			}
		}
	}

	void Awake () 
	{	
	}

	void Start () 
	{
	}
	
	void Update () 
	{
	}
}
