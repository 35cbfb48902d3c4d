/*
 * Pickup that shows its booster's sprite when boosterType is set before Start, and removes itself
 * once more than a second has passed and it rests below y 0.1 with zero velocity.
 */
using UnityEngine;

public class Currency : MonoBehaviour {
	
	private float timer;
	
	public BoostersManager.BoosterType boosterType{ get; set; }

	private void Awake()
	{
		// Max stands for no booster, leaving the prefab's sprite unchanged.
		boosterType = BoostersManager.BoosterType.Max;
		timer = 0f;
	}
	
	// Use this for initialization
	void Start () 
	{
		if( boosterType != BoostersManager.BoosterType.Max )
		{
			tk2dSprite sprite = GetComponentInChildren<tk2dSprite>();
			int id = sprite.Collection.GetSpriteIdByName( BoostersManager.boosterString[(int)boosterType] );
			sprite.spriteId = id;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		timer += Time.deltaTime;
		if( timer > 1f )
		{
			if( ( transform.position.y < 0.1f ) && ( rigidbody.velocity == Vector3.zero ) )
			{
				Destroy( this.gameObject );
			}
		}
	}
}
