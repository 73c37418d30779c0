/*
 * Adds player-only behaviour on top of Car. It counts haloDuration down in whole seconds from the
 * value GameMgr sets from the halo's lifetime, plays the countdown sound at countDownTime, then
 * raises isShowGO for one second. It also picks a collision sound by what was hit.
 */
using UnityEngine;
using EC;

/// <summary>
/// 玩家车辆
/// 控制玩家车辆的参数。目前的参数有：
/// 限速，产生动力，最高速，定时器（）。
/// 碰撞。
/// </summary>
public class PlayerCar : Car {

	[HideInInspector]
	public int haloDuration = 0;

	float elapseTime = 0;

	[HideInInspector]
	public bool isShowGO = false;

	float durationGoTime = 1;//get光环显示的时间。

	protected override void Awake()
	{
		base.Awake();
	}


	protected override void Start () {
		base.Start();
		durationGoTime = 1;
		isShowGO = false;
		playerType = PlayerType.enPlayer;
	}

	protected override void Update () {
		base.Update();
		updateHaloTime();
		updateGO();

	}


	void updateHaloTime(){

		if(GameMgr.inst.isGameOver){
			return;
		}

		if(haloDuration == 0){
			return;
		}
		elapseTime+=Time.deltaTime;
		// Trace: starting at 5, the ticks give 4, 3 (countdown sound), 2 and 1, then 0 with
		// isShowGO set, five seconds after spawn.
		if(elapseTime >= 1)
		{
			elapseTime = 0;
			if(haloDuration <= 1){
				haloDuration = 0;
				isShowGO = true;
				durationGoTime = 1;
			}else{
				haloDuration-- ;
			}

			if(haloDuration == GameMgr.inst.countDownTime){
				PlaySound.playNormalSound(SoundName.CountDownSound);
			}

		}

	}

	void updateGO(){
		if(isShowGO)
		{
			if(durationGoTime > Time.deltaTime){
				durationGoTime-=Time.deltaTime;
			}else{
				durationGoTime = 0;
				isShowGO = false;
			}
		}

	}




	protected override void FixedUpdate() {
		base.FixedUpdate();
	}

	protected override void OnCollisionEnter2D(Collision2D collision) {
		base.OnCollisionEnter2D(collision);
		if(GameMgr.inst.isGameOver){
			return;
		}

		// Obstacles get the wall sound; otherwise isDizziness chooses between CarCollisionSound
		// and CarNormalCollisionSound.
		if(isObstacle(collision)){
			PlaySound.playNormalSound(SoundName.WallCollisionSound);//播放声音
		}
		else if(isDizziness()){
			PlaySound.playNormalSound(SoundName.CarCollisionSound);//播放声音
			
		}
		else{
			PlaySound.playNormalSound(SoundName.CarNormalCollisionSound);//播放声音
		}
	}

	/// <summary>
	/// Does nothing and does not call the base method.
	/// </summary>
	protected override void OnCollisionExit2D(Collision2D collision) {
	
	}


}
