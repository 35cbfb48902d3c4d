/*
 * Represents one entry in the character scroll list. Init picks a locked or unlocked avatar sprite
 * and a localized name, then keeps the name label shrunk and the tap collider off until the
 * selection manager calls EnableCollider. Taps on unlocked entries are passed back to that
 * manager.
 */
using UnityEngine;

/// <summary>
/// TurtlesLairScrollMenuCharacter.cs
/// </summary>
public class TurtlesLairScrollMenuCharacter : MonoBehaviour 
{
	public UISprite avatarSprite;
	public UILabel characterNameLabel;
	public string characterName;
	
	private TurtlesLairScrollMenuCharacterSelection manager;
	private BoxCollider characterCollider;
	private PlayerParameters.EStatusLocked statusLocked;
	private float baseLabelScale;
	
	void Start()
	{
	}

	void Update()
	{
	}
	
	public void Init(string _name, TurtlesLairScrollMenuCharacterSelection _manager)
	{
		characterName = _name;
		manager = _manager;
		statusLocked = PlayerParameters.getInstance().getCharacter(characterName).statusLocked;
		
		if(statusLocked == PlayerParameters.EStatusLocked.Unlocked)
		{
			avatarSprite.spriteName = "bgFighter_"+_name;
		}
		else
		{
			avatarSprite.spriteName = "bgFighterLocked_"+_name;
		}
		
		characterNameLabel.text = Localization.Get("character_name_"+characterName);
		
		// This must be read before the next line shrinks the label, because EnableCollider tweens
		// the label back to this width.
		baseLabelScale = characterNameLabel.transform.localScale.x;
		characterNameLabel.transform.localScale = Vector3.one * 0.0001f;

		
		characterCollider = 	gameObject.GetComponent<BoxCollider>();
		characterCollider.enabled = false;
	}
	
	public void EnableCollider()
	{
		characterCollider.enabled = true;
		
		TweenScale.Begin(characterNameLabel.gameObject, 0.2f, Vector3.one*baseLabelScale);
	}
	
	public void DisableCollider()
	{
		characterCollider.enabled = false;
		
		TweenScale.Begin(characterNameLabel.gameObject, 0.2f, Vector3.one * 0.0001f);

		
	}
	
	public void OnTap()
	{
		// Locked entries ignore taps, so they can never be chosen.
		if(statusLocked == PlayerParameters.EStatusLocked.Unlocked)
		{
			manager.OnCharacterTapped(this);
		}
		
	}
	
}
