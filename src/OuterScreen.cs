/*
 * Tracks a pawn's horizontal position against two sets of limits each frame. Against the camera's
 * screen edges, with a 0.3 margin, it marks the pawn as outside or back inside and raises the
 * go-out and go-in events with the crossed limit. Against the arena border sensors, found by name
 * at start, it sets the pawn's arenaBorderMultiplier to 1 at the left border, -1 at the right
 * border, and 0 once the pawn is back inside.
 */
using UnityEngine;

public class OuterScreen : MonoBehaviour {

	public Pawn pawn {get; set; }

	private float arenaBorderSensorLimitRightX {get; set;}
	private float arenaBorderSensorLimitLeftX {get; set;}

	void Start () {
		pawn = GetComponent<Pawn>();
		arenaBorderSensorLimitLeftX = GetArenaBorderSensorLimit(false, "ArenaBorderSensorLeft");
		arenaBorderSensorLimitRightX = GetArenaBorderSensorLimit(true, "ArenaBorderSensorRight");
	}
	/// <summary>
	/// The usable limit sits inside the sensor by the box collider's size plus the pawn's radius; a
	/// right sensor at x 10 with size 2 and radius 0.5 gives 7.5. A missing object, sensor or
	/// collider yields 0.
	/// </summary>
	float GetArenaBorderSensorLimit(bool rightSide, string sensorName){
		float ret = 0f;
		GameObject arenaBorderSensorObject = GameObject.Find(sensorName);
		if(arenaBorderSensorObject){
			ArenaBorderSensor arenaBorderSensor = arenaBorderSensorObject.GetComponent<ArenaBorderSensor>();
			if(arenaBorderSensor){
				BoxCollider boxCollider = arenaBorderSensorObject.GetComponent<BoxCollider>();
				if(boxCollider){
					if(rightSide){
						ret = arenaBorderSensorObject.transform.position.x - boxCollider.size.x - pawn.radiusSensor;
					}else{
						ret = arenaBorderSensorObject.transform.position.x + boxCollider.size.x + pawn.radiusSensor;
					}
				}
			}
		}
		return ret;
	}
	void Update () {
		ProcessOutOfScreen();
		ProcessArenaBorder();
	}
	void ProcessOutOfScreen(){
		if(CameraManager.GetInstance().screenLimitLeftX != 0){
			float borderMargin = 0.3f;
			float limitLeftX = CameraManager.GetInstance().screenLimitLeftX + borderMargin;
			float limitRightX = CameraManager.GetInstance().screenLimitRightX - borderMargin;
			if(!pawn.isOutsideCamera){
				if(transform.position.x < limitLeftX){
					OnGoOut(limitLeftX);
				}else if(transform.position.x > limitRightX){
					OnGoOut(limitRightX);
				}
			}else{
				// Re-entry is tested only against the edge the pawn left by, using the side that
				// OnGoOut recorded.
				if(!pawn.outRightSide){
					if(transform.position.x > limitLeftX){
						OnGoIn(limitLeftX);
					}
				}else{
					if(transform.position.x < limitRightX){
						OnGoIn(limitRightX);
					}
				}
			}
		}
	}
	void OnGoOut(float limitX){
		pawn.isOutsideCamera = true;
		// The side comes from where the pawn stands against the crossed limit: beyond it on the right means the right edge.
		if(transform.position.x > limitX){
			pawn.outRightSide = true;
		}else{
			pawn.outRightSide = false;
		}
		GameEventManager.GoOutScreen(gameObject, limitX);
	}
	void OnGoIn(float limitX){
		pawn.isOutsideCamera = false;
		GameEventManager.GoInScreen(gameObject, limitX);
	}

	void ProcessArenaBorder(){
		// Border checks run only when the right limit is nonzero, and any multiplier other than 0
		// or 1 is treated as the right-side state.
		if(arenaBorderSensorLimitRightX != 0f){
			if(pawn.arenaBorderMultiplier == 0f){
				if(transform.position.x < arenaBorderSensorLimitLeftX){
					OnArenaBorderReach(false);
				}else if(transform.position.x > arenaBorderSensorLimitRightX){
					OnArenaBorderReach(true);
				}
			}else if(pawn.arenaBorderMultiplier == 1f){
				if(transform.position.x > arenaBorderSensorLimitLeftX){
					OnArenaBorderExit();
				}
			}else{
				if(transform.position.x < arenaBorderSensorLimitRightX){
					OnArenaBorderExit();
				}
			}
		}
	}
	void OnArenaBorderReach(bool isRightSide){
		if(isRightSide){
			pawn.arenaBorderMultiplier = -1f;
		}else{
			pawn.arenaBorderMultiplier = 1f;
		}
	}
	void OnArenaBorderExit(){
		pawn.arenaBorderMultiplier = 0f;
	}
}
