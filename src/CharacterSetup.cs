using UnityEngine;
/// <summary>
/// Logique commune à tous les personnages du joueurs. Plus spécifiquement: faciale
/// </summary>
public class CharacterSetup : MonoBehaviour {
	
	/// <summary>
	/// Ancres faciale sur les modèles des personnages. Nom uniformisé: LocFace. C'est un GAMEOBJECT vide qui sert de parent au faciale.
	/// </summary>
	public GameObject locFace;
	/// <summary>
	/// référence d'un objet qui est un modèle statique au visage d'un personnage spécifique.
	/// Ce modèle bon marché est intégré au prefab du personnage spécifique.
	/// </summary>
	public GameObject goFace;
	
	// Use this for initialization
	void Start () {
		// Without an anchor nothing happens and no error is logged.
		if(locFace != null)
		{
			if(goFace != null)
			{
				// Zeroing local position and rotation after reparenting snaps the face exactly
				// onto the anchor.
				goFace.transform.parent = locFace.transform;
				goFace.transform.localPosition = Vector3.zero;
				goFace.transform.localEulerAngles = Vector3.zero;
			}
			else
			{
				Debug.LogError("Not able to find any Facial Animation mesh for the " + gameObject.name + " character;" );
			}
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
}
