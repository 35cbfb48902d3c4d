using UnityEngine;

public class PawnCharacterSetup : MonoBehaviour {
	
	private GameObject		_facePrefab = null;
	/// <summary>
	/// Setting a non-null prefab instantiates a new face under the face bone on every assignment;
	/// setting null only clears the stored reference.
	/// </summary>
	public GameObject		facePrefab
	{ 
		get {
			return _facePrefab;
		}
		set {
			_facePrefab = value;
			if (_facePrefab)
			{
				string locatorName = "loc_face"; // face bone name
				Transform locator = Helper.FindTransform(transform, locatorName);
				if (locator)
				{
					// The face is parented with zero local offset and rotation, so its pivot must
					// sit at the bone.
					GameObject facetmp = (GameObject)Instantiate(_facePrefab);
					if (facetmp)
					{
						facetmp.transform.parent = locator;
						facetmp.transform.localPosition = Vector3.zero;
						facetmp.transform.localEulerAngles = Vector3.zero;
						facetmp.layer = Tweakables.layerPawn;
						GameEventManager.FaceSetup(gameObject, facetmp);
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
