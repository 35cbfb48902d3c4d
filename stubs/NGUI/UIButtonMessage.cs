// Stand-in for the widget kit's button message: a click on its object (the OnClick message that the widget
// camera sends to the touched collider) calls functionName on the target object, or on its own object.
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick()
	{
		(target != null ? target : gameObject).SendMessage(functionName, gameObject);
	}
}
