/*
 * Turns the player car toward the joystick direction. The joystick events, subscribed while the
 * component is enabled, set a target angle and a rotation time proportional to the angle
 * difference. Update then steps the car's z angle each frame and snaps it to the target at the
 * end. During a drag the car's head is turned toward the turn, and it is reset when the drag ends.
 */
using UnityEngine;

///移动的参数控制：controller
///注意点：每一帧执行一次移动的操作 diframe 但是，移动的时候，可能在某一帧执行了Stop 操作。
///a.stop b.move
public class MoveController : MonoBehaviour {

	float destAngle;//目的角度。
	bool isMoveStart = false;//是否开始移动，用于头的控制。

	bool hasRot = false;//是否经过转动。

	bool hasReset = false;


	public float param = 0.005f;
	public float param1 = 0.7f;

	/// <summary>
	/// Start value that onJoystickMoveStart gives duration, so Update begins stepping at once.
	/// </summary>
	float rotTime = 0.02f;//定时器的参数，控制车速。
	float rotSpeed = 1;
	float duration = 0.2f;

	/// <summary>
	/// Null while no player car exists; every handler and Update checks this first.
	/// </summary>
	Car mainCar
	{
		get{
			if(GameMgr.inst.mainCar == null){
				return null;
			}
			return GameMgr.inst.mainCar.GetComponent<PlayerCar>();
		}
	}



	void Start () {

	}


	void OnEnable()
	{
		// The handlers are taken off again in OnDisable, so a disabled or destroyed instance gets no
		// static joystick events.
		EasyJoystick.On_JoystickMoveStart += onJoystickMoveStart;
		EasyJoystick.On_JoystickMove += onJoystickMove;
		EasyJoystick.On_JoystickMoveEnd += onJoystickMoveEnd;
	}

	void OnDisable()
	{
		EasyJoystick.On_JoystickMoveStart -= onJoystickMoveStart;
		EasyJoystick.On_JoystickMove -= onJoystickMove;
		EasyJoystick.On_JoystickMoveEnd -= onJoystickMoveEnd;
	}

	void onJoystickMoveStart(MovingJoystick move)
	{
		duration = rotTime;
		isMoveStart = true;
	}
		

	void onJoystickMove(MovingJoystick move)
	{
		if(mainCar == null){
			return;
		}
		destAngle = getAngle(move);
		float currentAngle = mainCar.transform.localEulerAngles.z;
		// Near the 0/360 seam the car snaps straight to the target and stepping stops, for example
		// when the current angle is 10 and the target is 350.
		if( (destAngle > 300 && currentAngle < 45) || (currentAngle > 300 && destAngle < 45))//300 -- 0  
		{
			Vector3 angleForward = mainCar.transform.localEulerAngles;
			angleForward.z = destAngle;
			mainCar.transform.localEulerAngles = angleForward;
			duration = 0;
			return;
		}

		float value = Mathf.DeltaAngle(currentAngle, destAngle);
		// With the default params, a 90 degree difference gives 90 * 0.005 * 0.7 = 0.315 s.
		duration = Mathf.Abs(value) * param * param1;
		rotSpeed = getSpeed(value);
		if(isMoveStart){
			if(hasRot){
				mainCar.resetHeadDir();
				hasRot = false;
			}
			if(!hasRot && Mathf.Abs(value)>2){
				// A negative difference uses head index 1 and a positive one index 2. Differences
				// of 2 degrees or less leave the head alone.
				int rotIndex = value < 0 ? 1 : 2;
				mainCar.autoRotateHead(rotIndex,0.1f);
				hasRot = true;
			}
		}
			
	}

	/// <summary>
	/// 采取这种形式，每次按下的时候，增量都一样，不够平滑。
	/// </summary>
	/// <returns>The speed.</returns>
	/// <param name="v">V.</param>
	float getSpeed(float v)
	{
		// Spreads the difference over duration at the current frame time. For example, 90 degrees
		// over 0.315 s with 0.02 s frames gives about 5.7 degrees per frame.
		return v * Time.deltaTime / duration;
	}

	float getAngle(MovingJoystick move)
	{
		//得到当前的角度
		float fA = move.Axis2Angle(true);
		// Maps the joystick angle so that 90 becomes 270 and -90 becomes 90.
		if(fA > 0){
			fA = 360 - fA;
		}else{
			fA = -fA;
		}
		return fA;
	}

	void onJoystickMoveEnd(MovingJoystick move)
	{
		//停止头转动
		if(mainCar != null){
			mainCar.resetHeadDir();
		}
	
		isMoveStart = false;
	}

	//俩个值之间的速度值，由当前的头方向的角度到目标角度的值。
	void Update () {
		if(mainCar == null){
			return;
		}
		if(duration == 0){
			return;
		}
		// The last step sets destAngle directly, so rounding or changing frame times in the
		// stepping leave no error.
		if(duration > Time.deltaTime){
			duration-=Time.deltaTime;
			Vector3 angleForward = mainCar.transform.localEulerAngles;
			angleForward.z+=rotSpeed;
			mainCar.transform.localEulerAngles = angleForward;
		}else{
			duration = 0;
			Vector3 angleForward = mainCar.transform.localEulerAngles;
			angleForward.z = destAngle;
			mainCar.transform.localEulerAngles = angleForward;
		}
			
	}


}
