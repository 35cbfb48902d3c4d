/*
 * Edge trigger that sets the entering pawn's arenaBorderMultiplier to -1 on the right side and 1
 * otherwise, and back to 0 on exit; the Pawn is looked up on the collider's parent, not the
 * collider itself.
 */
using UnityEngine;

public class ArenaBorderSensor : MonoBehaviour {
	
	public bool isRightSide;
	
	private void OnTriggerEnter( Collider other )
	{
		if( other.transform.parent )
		{
			Pawn pawn = other.transform.parent.GetComponent<Pawn>();
			if( pawn )
			{
				if( isRightSide )
				{
					pawn.arenaBorderMultiplier = -1f;	
				}
				else
				{
					pawn.arenaBorderMultiplier = 1f;	
				}
			}
		}
	}
	
	private void OnTriggerExit( Collider other )
	{
		if( other.transform.parent )
		{
			Pawn pawn = other.transform.parent.GetComponent<Pawn>();
			if( pawn )
			{
				pawn.arenaBorderMultiplier = 0f;	
			}
		}
	}
}
