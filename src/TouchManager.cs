/*
 * Attaches a component whose Start and Update hooks are both empty.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour {

	private GameObject mc;
	
	void Start () {}
	
	void Update()
    {
	}
}
