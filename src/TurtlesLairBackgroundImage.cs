using UnityEngine;

public class TurtlesLairBackgroundImage : MonoBehaviour {
	
	public TurtlesLairBackgroundImage ()
	{

	}

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{
	}
	
	/// <summary>
	/// Receives the state to show; the body does nothing with it.
	/// </summary>
	public void GoTo(TurtlesLairManager.ETurtlesLairState state) 
	{
	
	}
}
