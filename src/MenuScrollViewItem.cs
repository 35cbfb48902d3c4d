using UnityEngine;

public class MenuScrollViewItem : MonoBehaviour {

	protected float baseBackgroundSpriteHeight = 170.0F;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	/// <summary>
	/// Base items report zero height; subclasses return their real height for scroll layout.
	/// </summary>
	public virtual float GetHeight()
	{
		return (0.0F);
	}

	public virtual void Unselect()
	{
	}
}
