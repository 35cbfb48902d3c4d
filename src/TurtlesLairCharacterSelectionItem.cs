/*
 * One picker entry: Init stores the character name and owner and sets the portrait sprite to
 * "Avatar_" plus the name. A tap forwards this item to the owner.
 */
using UnityEngine;

public class TurtlesLairCharacterSelectionItem : MonoBehaviour
{
	public UISprite portraitSprite;
	public string characterName;
	
	private TurtlesLairCharacterSelection manager;
	
	public void Init(string _characterName, TurtlesLairCharacterSelection _manager)
	{
		manager = _manager;
		characterName = _characterName;
		
		// Sprite
		portraitSprite.spriteName = "Avatar_"+characterName;
	}
	
	private void OnItemTapped()
	{
		manager.OnCharacterTapped(this);
	}
}
