/*
 * A slot held at a fixed offset from the player that an assigned enemy pawn is walked to. Start
 * takes the point's scene position as that offset and marks it player-aligned when z is near zero,
 * then spawns an extra point one unit further out on x. Update moves the point with the player at
 * y 0, drops the pawn if the point leaves the arena or comes within minAttackDistance of the
 * player, and otherwise moves an idle, non-engaged, grounded pawn toward the point plus noise and
 * turns it toward the player. Nothing moves while a super move is on.
 */
using UnityEngine;

public class EnemyPlacementPoint : MonoBehaviour {
	
	public Vector3 relativePosition { get; set; }

	public PawnAI pawn { get; set; }
	
	public Vector3 noiseRelativePosition { get; set;	}
	
	public FightManager fightManager{ get; set; }
	public bool isPlayerAligned{ get; set; }
	
	public EnemyPlacementPoint placementPointLink{ get; set; }
	public bool isOffsetPlacementPoint{ get; set; }
	
	// Use this for initialization
	void Start () 
	{
		pawn = null;
		noiseRelativePosition = Vector3.zero;
		relativePosition = transform.position;
		
		if( isOffsetPlacementPoint )
		{
			// The flag is set right after Instantiate, before the copy's Start runs, so spawned
			// offset points never spawn points of their own.
			isPlayerAligned = true;
		}
		else if( Mathf.Abs( relativePosition.z ) < 0.1f )
		{
			isPlayerAligned = true;
			
			float offset = 1f;
			float x = relativePosition.x;
			// Example: x=2 gives a new point at x=3, x=-2 gives -3, and x=0 gives -1.
			if( relativePosition.x > 0f )
			{
				x += offset;
			}
			else
			{
				x -= offset;
			}

			Vector3 pos = new Vector3( x, relativePosition.y, relativePosition.z );
			GameObject obj = (GameObject) GameObject.Instantiate( Resources.Load("GPE/EnemyPlacementPoint"), pos, Quaternion.identity );
			obj.transform.parent = transform.parent;
			EnemyPlacementPoint point = obj.GetComponent<EnemyPlacementPoint>();
			point.isOffsetPlacementPoint = true;
		}
		else
		{
			isPlayerAligned = false;
		}
		
		fightManager = FightManager.GetInstance();
		GameEventManager.OnGameRestart += OnGameRestart;
	}
	
	private void OnDestroy()
	{
		GameEventManager.OnGameRestart -= OnGameRestart;
	}
	
	public void OnGameRestart()
	{
		pawn = null;
	}
	
	public void Update()
	{
		bool skipPlacementMove = false;
		if( fightManager.IsSuperMoveStateOn() )
		{
			skipPlacementMove = true;	
		}
		
		PawnPlayer player = PawnManager.GetInstance().GetPlayerPawn();
		if( !skipPlacementMove && player )
		{
			Vector3 ownerPosition = player.transform.position;
			Vector3 newPosition = ownerPosition + relativePosition;
			
			newPosition = new Vector3( newPosition.x, 0f, newPosition.z );

			transform.position = newPosition;
			
			if( pawn )
			{
				if( !pawn.isBigSlapTarget )
				{
					Vector3 pawnPoisition = pawn.transform.position;
					
					bool placementPointStillValid = true;
					
					if( !fightManager.IsPointInsideArena( newPosition ) )
					{
						placementPointStillValid = false;
					}
					else if( Helper.GetDistance2DFromPoints( ownerPosition, newPosition ) < Tweakables.minAttackDistance )
					{
						placementPointStillValid = false;
					}
					
					if( !placementPointStillValid )
					{
						// Only the pawn's link is cleared here; this point's pawn property stays
						// as it is.
						pawn.placementPoint = null;
					}
					else
					{
						if( ( player.hp > 0 ) &&
						    ( pawn ) && 
						    ( pawn.pawnState == Pawn.PawnState.Idle ) &&
						    ( !pawn.isCurrentEnemy ) &&
						    ( !pawn.isDizzy ) &&
							( !pawn.IsInAir() ) )
						{
							PawnController enemyController = pawn.GetComponent<PawnController>();
						
							Vector3 placementPointPosition = newPosition;
							Vector3 pointWithNoisePosition = placementPointPosition + noiseRelativePosition;
							
							// The arena rectangle is tested in the x-z plane, so a noisy target
							// outside it is pulled to the closest point inside.
							Vector3 point2D = new Vector3( pointWithNoisePosition.x, pointWithNoisePosition.z, 0f );
							if( !fightManager.arenaLimits.Contains( point2D ) )
							{
								pointWithNoisePosition = fightManager.GetClosestPointInsideArena( pointWithNoisePosition );
							}
							
							// Squared distance, so DISTANCE_BUFFER_NO_MOVE is a squared threshold:
							// a target 0.3 units away gives 0.09.
							float distance = ( pointWithNoisePosition - pawnPoisition ).sqrMagnitude;
							
							if( distance > Tweakables.DISTANCE_BUFFER_NO_MOVE )
							{
								float enemyMoveSpeed = pawn.moveSpeed;
								if( pawn.isOutsideCamera )
								{
									enemyMoveSpeed *= Tweakables.enemyOutOfScreenMoveSpeedModifier;	
								}
						
								enemyController.MoveWithSpeed( pointWithNoisePosition, enemyMoveSpeed );
							}
					
							// The pawn faces the player on every qualifying frame, even when no
							// move is issued.
							pawn.FacePoint( ownerPosition );
						}
					}
				}
			}
		}
	}
}
