/*
 * Activates one ending object chosen by the current character name, read from the menu manager's
 * current game or, when there is none, from testCharacterName.
 */
using UnityEngine;

public class CinematicEndingManager : MonoBehaviour {
	public GameObject parkerEnding;
	public GameObject dolphEnding;
	public GameObject ginaEnding;
	public GameObject sammoEnding;
	public GameObject genericEnding;

	public string testCharacterName;
	
	// Use this for initialization
	void Start () {
		MenuGame menuGame = MenuManager.getInstance().currentMenuGame;
		if(menuGame != null){
			Debug.Log("Current character is: " + menuGame.currentCharacter);
			SetEndingForCharacter(menuGame.currentCharacter);
		}else{
			SetEndingForCharacter(testCharacterName);
		}
	}
	
	void SetEndingForCharacter(string characterName){
		GameObject characterGo = GetGameObjectForCharacter(characterName);
		if(characterGo){
			characterGo.SetActive(true);
		}
	}
	
	/// <summary>
	/// Names are matched exactly and case-sensitively against four values. Any other name, as well
	/// as empty or null, falls back to genericEnding, and a null field makes SetEndingForCharacter
	/// activate nothing.
	/// </summary>
	GameObject GetGameObjectForCharacter(string characterName){
		GameObject ret = null;
		if(!string.IsNullOrEmpty(characterName)){
			if(characterName.Equals("parker")){
				ret = parkerEnding;
			}else if(characterName.Equals("dolph")){
				ret = dolphEnding;
			}else if(characterName.Equals("gina")){
				ret = ginaEnding;
			}else if(characterName.Equals("sammo")){
				ret = sammoEnding;
			}else{
				ret = genericEnding;
			}
		}else{
			ret = genericEnding;
		}
		return ret;
	}
}
