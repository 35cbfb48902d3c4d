using UnityEngine;

/// <summary>
/// Weapon trail of a player pawn: it follows a hand locator and shows only while the pawn is in an
/// attack state. A pawn loads two; the second follows the other hand.
/// </summary>
public class SlashTrail : MonoBehaviour
{
	public string locatorName = "LocHandR";
	public string secondLocatorName = "LocHandL";

	public bool isSecond { get; set; }

	Pawn pawn { get; set; }
	Transform locator { get; set; }
	TrailRenderer trail { get; set; }

	void Start()
	{
		pawn = transform.parent.GetComponent<Pawn>();
		locator = Helper.FindTransform(pawn.transform, isSecond ? secondLocatorName : locatorName);
		trail = GetComponentInChildren<TrailRenderer>();
	}

	void LateUpdate()
	{
		// Without the locator in the mesh the trail has nothing to follow and stays as it is.
		if (locator)
		{
			transform.position = locator.position;
		}
		trail.enabled = locator != null && Pawn.IsAttackState(pawn.pawnState);
	}
}
