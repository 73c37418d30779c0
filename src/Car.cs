/*
 * Drives a 2D car that pushes forward every physics step, bounces and swaps speed with other cars
 * on contact, and dies after falling into a die area. FixedUpdate owns speed: it ramps
 * totalVelocity while in control and waits for the car to slow below minSpeed after it loses
 * control. OnCollisionEnter2D records each attacker's hit time in attackDict. handleTrigger reads
 * those times after delayJudgeDieTime to decide between a self-out and crediting attackers, and
 * sets isOutBorder. The next slow step in FixedUpdate then starts handleDie, which destroys the
 * car, frees its index and asks GameMgr to respawn it. Player cars read playerID, carIndex and
 * killNum from their PlayerCar component.
 */
using UnityEngine;
using EC;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class Car : MonoBehaviour {

	public float force = 30f;
	public float maxSpeed = 2f;
	public float collisionInterval = 0.5f;
	public float suicideTime = 3f;

	public float delaySpawnTime = 5f;
	public float damping = 1f;
	public float wallDamping = 1f;
	public float minSpeed = 5f;		//失去控制小于这个速度后恢复控制
	public float bounceRotTime = 0.1f;	//碰撞转角所需时间
	public float bounceRotAngle = 90f;		//碰撞之后模型旋转角度
	public float leftHeadAngle = 30f;
	public float rightHeadAngle = 30f;
	public float resetHeadTime = 0.5f;
	public float delayDieTime = 3f;
	public float dieDamping = 2f;
	public float minDizzinessSpeed = 3f;
	public float limitSpeed = 25f;
	public float minExchangeSpeed = 5f;
	public float minShakeSpeed = 5f;
	[HideInInspector]
	public int playerID;
	[HideInInspector]
	public string carName;
	[HideInInspector]
	public int carIndex;
	[HideInInspector]
	public int killNum;

	/// <summary>
	/// Added to totalVelocity on every in-control physics step, so with maxSpeed 2 a car starting
	/// from 0 reaches full speed after about 67 steps (2 / 0.03).
	/// </summary>
	public float velocityCurve = 0.03f;
	/// <summary>
	/// In a speed swap, any speed below minReplaceSpeed is replaced by replaceSpeed, so even a
	/// nearly stopped car still pushes the other one away.
	/// </summary>
	public float minReplaceSpeed = 2f;
	public float replaceSpeed = 2f;
	public float maxSprintSpeed = 5f;
	public float sprintDuration = 2f;
	public float sprintCD = 5f;
	/// <summary>
	/// Wait after entering a trigger before the die-area raycast decides whether the car is falling
	/// out.
	/// </summary>
	public float delayJudgeDieTime = 0.5f;
	public float sprintParam = 1f;
	/// <summary>
	/// The speed FixedUpdate imposes while in control; direction comes from physics, magnitude from
	/// this value.
	/// </summary>
	private float totalVelocity;
	private float startSprintTime;
	[HideInInspector]
	public bool isSprint;
	private float startResetHeadTime;
	private bool isResetHead;
	/// <summary>
	/// Maps attacker playerID to the Time.time of its latest hit; playerIDIndexDict holds the same
	/// attacker's carIndex for the honor entry.
	/// </summary>
	private Dictionary<int, float> attackDict = new Dictionary<int, float>();
	/// <summary>
	/// 1 turns the head back by adding leftHeadAngle per frame, -1 by subtracting rightHeadAngle.
	/// </summary>
	private int resetDir = -1;
	/// <summary>
	/// Attackers credited in handleTrigger; handleDie scores each one and then clears the list.
	/// </summary>
	private List<int> balancePlayer = new List<int>();
	/// <summary>
	/// maxSpeed is overwritten on every collision, so this copy from Start is what gets restored
	/// when control returns.
	/// </summary>
	private float normalMaxSpeed;

	protected PlayerType playerType;

	private Rigidbody2D rigid;
	private float lastCollisionTime = 0f;
	private bool isDied;
	private bool lostCtrl;
	private Transform headTran;
	[HideInInspector]
	public bool isDampingStatus;	//该状态为受外力影响的阻尼状态，按空格失效
	[HideInInspector]
	public bool isDizzinessStatus;
	private bool isOutBorder;
	private bool isKillSelf;
	[HideInInspector]
	public bool hasExchangeSpeed;
	private Color nameColor = new Color(1f,1f,1f,1f);
	/// <summary>
	/// Keeps only one die-area judgment pending at a time.
	/// </summary>
	private bool hasTrigger;
	private Dictionary<int, int> playerIDIndexDict = new Dictionary<int, int>();

	protected virtual void Awake () {
		rigid = GetComponent<Rigidbody2D>();
	}

	// Use this for initialization
	protected virtual void Start () {
		headTran = transform.FindChild("head");
		normalMaxSpeed = maxSpeed;
		carName = Global.inst.getCarName(playerID);
	}

	/// <summary>
	/// Reports this car's kill count to Balance when the object goes away, whether through
	/// handleDie or scene unload.
	/// </summary>
	void OnDestroy(){

		if (playerType == PlayerType.enPlayer) {
			PlayerCar tempCar = GetComponent<PlayerCar>();
			Balance.inst.addContinueKillNum( tempCar.playerID, tempCar.killNum );
		}
		else {
			Balance.inst.addContinueKillNum( playerID, killNum );
		}
	}

	/// <summary>
	/// Protection is simply the presence of a child named "halo"; while it exists, FixedUpdate does
	/// no driving and sprint is refused.
	/// </summary>
	private bool isProtectedStatus(){
		return transform.FindChild("halo") != null;
	}
	
	// Update is called once per frame
	protected virtual void Update () {
		updateHeadDir();
		updateNameAlpha();
		if (isDied) {
			return;
		}
		if (GameMgr.inst.isGameOver){
			return;
		}

		// Zero means no time recorded yet, so the first frame stands in for a last hit. A fall
		// within suicideTime of spawning is therefore not treated as a self-out.
		if (lastCollisionTime == 0f) {
			lastCollisionTime = Time.time;
		}

	}

	void updateHeadDir(){
		if (isResetHead) {
			if(Time.time - startResetHeadTime < resetHeadTime){
				Vector3 eulerAngle = headTran.localEulerAngles;
				if(eulerAngle.z !=180){
					// count is the approximate number of frames left in resetHeadTime. Each frame
					// moves the head by angle/count, so with 0.5 s and 0.02 s frames it steps 1.2
					// degrees over 25 frames, about 30 degrees in all.
					float count = resetHeadTime /  Time.deltaTime;
					if(resetDir ==1){
						eulerAngle.z += leftHeadAngle/count;
					}
					else{
						eulerAngle.z -= rightHeadAngle/count;
					}
					headTran.localEulerAngles = eulerAngle;
				}
			}
			else{
				// Once the time is up, snap exactly to 180 so leftover rounding does not
				// accumulate.
				Vector3 eulerAngle = headTran.localEulerAngles;
				eulerAngle.z = 180;
				headTran.localEulerAngles = eulerAngle;
				isResetHead = false;
			}
		}
	}

	void OnGUI(){
		if (GameMgr.inst.isGameOver){
			return;
		}
		Vector3 vec3 = new Vector3(headTran.transform.position.x, headTran.transform.position.y + 3, headTran.transform.position.z);
		Vector2 pos = Camera.main.WorldToScreenPoint (vec3);
		// WorldToScreenPoint measures y from the bottom, while GUI rects measure it from the top,
		// hence the flip. The label is centred on x and sits just above the point 3 units over the
		// head.
		pos = new Vector2(pos.x,Screen.height - pos.y );
		Vector2 size = GUI.skin.label.CalcSize( new GUIContent(carName));
		GUI.color = nameColor;
		GUI.skin.label.fontSize = 26;
		GUI.Label(new Rect(pos.x- size.x/2 ,pos.y-size.y ,size.x,size.y),carName);

	}

	void updateNameAlpha(){
		if (GameMgr.inst.isGameOver){
			return;
		}
		if (!isOutBorder) {
			return;
		}
		// Alpha falls by half the frame time, so a full fade from 1 takes 2 seconds; it is clamped
		// at 0 instead of going negative.
		float temp = Time.deltaTime/2f;
		if (nameColor.a <= temp) {
			nameColor.a = 0;		
		}
		else
			nameColor.a -= temp;


	}

	protected virtual void FixedUpdate () {
		if (isDied) {
			return;	
		}
		if (GameMgr.inst.isGameOver){
			return;
		}
		if (isProtectedStatus()) {
			return;
		}

		// Capping happens before the push, using maxSprintSpeed only during the sprint window;
		// once the window ends, isSprint clears and the next step uses maxSpeed.
		float speed = rigid.velocity.magnitude;
		if (isSprint) {
			//冲刺状态
			if(Time.time - startSprintTime <sprintDuration){
				if(speed > maxSprintSpeed){
					rigid.velocity = rigid.velocity / speed * maxSprintSpeed;
				}
			}
			else{
				isSprint = false;
			}
		} else
		if (speed > maxSpeed) {
			rigid.velocity = rigid.velocity/speed * maxSpeed;
		}
		if (!lostCtrl) {
			rigid.AddForce(transform.up * force);
			// At zero speed the division at the rescale would produce NaN, so the car is nudged
			// 0.1 along its facing instead.
			if(speed == 0 ){
				rigid.velocity = transform.up * 0.1f;
			}
			else{
				totalVelocity += velocityCurve;
				float temp = rigid.velocity.magnitude;
				float capSpeed = maxSpeed;
				if(isSprint){
					capSpeed = maxSprintSpeed;
				}
				if(totalVelocity > capSpeed){
					totalVelocity = capSpeed;
				}
				// The rescale keeps the direction physics produced, including the force just
				// added, but sets the magnitude to totalVelocity. The force therefore mostly
				// steers.
				rigid.velocity = rigid.velocity/temp * totalVelocity;
			}
		}
		else {
			// Control stays lost until the bounce decays below minSpeed. At that point an
			// out-of-border car dies; otherwise its flags, drag and maxSpeed are restored.
			if (speed < minSpeed) {
				if (isOutBorder) {
					isDied = true;
					GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefab/DieEffect"));
					go.transform.SetParent(transform,false);
					Animator animator = transform.GetComponent<Animator>();
					animator.SetTrigger("play");
					StartCoroutine(handleDie());
				}
				else {
					lostCtrl = false;
					rigid.drag = 0;
					maxSpeed = normalMaxSpeed;
					isDampingStatus = false;
					isDizzinessStatus = false;
					// Resuming the ramp from the current speed avoids a jump to zero or to full
					// speed.
					totalVelocity = rigid.velocity.magnitude;
				}
			}
		}
	}

	IEnumerator handleDie(){
		yield return new WaitForSeconds(delayDieTime);
		// Destroy is deferred until the end of the frame, so the cleanup and respawn calls after
		// it still run.
		Destroy(gameObject);

		if (playerType == PlayerType.enPlayer) {
			PlayerCar tempCar = GetComponent<PlayerCar>();
			carIndex = tempCar.carIndex;
		}

		// carIndex goes back to GameMgr before respawn, and for a player car it is first copied
		// from the PlayerCar component.
		GameMgr.inst.resetCarUnused(carIndex);

		// A self-out respawns through spawnCar after delaySpawnTime and gives no points. Otherwise
		// each attacker recorded in balancePlayer gets a point before the car respawns.
		if (isKillSelf) {
			GameMgr.inst.spawnCar( playerID,playerType,delaySpawnTime);
		}
		else {
			for(int i =0;i < balancePlayer.Count;i++){
				GameMgr.inst.addScore(balancePlayer[i]);
			}
			balancePlayer.Clear();
			if(playerType == PlayerType.enPlayer){
				GameMgr.inst.spawnPlayer();
			}
			else{
				GameMgr.inst.spawnEnemy(playerID);
			}
		}
	}

	void handleProtect(){
		if (isProtectedStatus()) {
			if (!rigid.IsSleeping()) {
				rigid.Sleep();		
			}
			PolygonCollider2D collider = transform.GetComponent<PolygonCollider2D>();
			if (collider.enabled) {
				collider.enabled = false;		
			}

		} else {
			if(rigid.IsSleeping()){
				rigid.WakeUp();
			}
			PolygonCollider2D collider = transform.GetComponent<PolygonCollider2D>();
			if (!collider.enabled) {
				collider.enabled = true;		
			}
			
		}
	}

	protected virtual void OnCollisionEnter2D(Collision2D collision){
		if (!enabled) {
			return;		
		}
		float speed = this.rigid.velocity.magnitude;
		// Both this car's and the other car's speeds are clamped to limitSpeed before anything
		// else uses them.
		if (speed > limitSpeed) {
			rigid.velocity = rigid.velocity/speed * limitSpeed;		
		}
		if (isEnemy (collision)) {
			//交换速度

			Car selfCar = GetComponent<Car>();
			if(playerType == PlayerType.enPlayer){
				selfCar = GetComponent<PlayerCar>();
			}
			// hasExchangeSpeed is set on both cars, so when the other car's own callback runs for
			// the same contact it skips the swap. OnCollisionExit2D clears the flag on both.
			if(!selfCar.hasExchangeSpeed){
				selfCar.hasExchangeSpeed = true;
				Car otherCar = collision.gameObject.GetComponent<Car>();
				if(otherCar.playerType == PlayerType.enPlayer){
					otherCar = collision.gameObject.GetComponent<PlayerCar>();
				}
				otherCar.hasExchangeSpeed = true;

				otherCar.lostCtrl = true;
				otherCar.isDampingStatus = true;
				Rigidbody2D otherRigid = collision.gameObject.GetComponent<Rigidbody2D>();
				otherRigid.drag = otherCar.damping;
				float otherSpeed = otherRigid.velocity.magnitude;
				if(otherSpeed > otherCar.limitSpeed){
					otherRigid.velocity = otherRigid.velocity / otherSpeed * otherCar.limitSpeed;
					otherSpeed = otherCar.limitSpeed;
				}
				if (otherSpeed < minReplaceSpeed) {
					otherSpeed = replaceSpeed;		
				}
				// Each speed is clamped, raised to replaceSpeed if too low, and scaled by
				// sprintParam if that car is sprinting. Each car then takes the other's direction
				// with the other's speed. Example: self going right at 1 (raised to 2) and other
				// going up at 30 (clamped to 25) leaves other going right at 2 and self going up
				// at 25.
				if(otherCar.isSprint){
					otherSpeed *= sprintParam;
				}
				float selfSpeed = rigid.velocity.magnitude;
				if(selfSpeed > limitSpeed){
					selfSpeed = limitSpeed;
				}
				if (selfSpeed < minReplaceSpeed) {
					selfSpeed = replaceSpeed;		
				}
				if(isSprint){
					selfSpeed *= sprintParam;
				}
				// A zero velocity gives 0/0 NaN components, so a stationary car's direction is not
				// passed on and the other car keeps its own velocity.
				Vector2 selfDir = rigid.velocity / rigid.velocity.magnitude;
				Vector2 otherDir = otherRigid.velocity / otherRigid.velocity.magnitude;
				if(!float.IsNaN(selfDir.x) && !float.IsNaN(selfDir.y)){
					otherRigid.velocity = selfDir * selfSpeed;
				}
				if(!float.IsNaN(otherDir.x) && !float.IsNaN(otherDir.y)){
					rigid.velocity = otherDir * otherSpeed;
				}
			}
			// Only the player's car shakes the camera, and only if its speed after the swap
			// exceeds minShakeSpeed.
			if(playerType == PlayerType.enPlayer){
				float tempSpeed = rigid.velocity.magnitude;
				if(tempSpeed > minShakeSpeed){
					ShakeCamera.inst.shakeCamera();
				}
			}

		}
		// Raising the cap to the post-hit speed stops FixedUpdate from cutting the bounce short;
		// normalMaxSpeed is restored when control returns.
		maxSpeed = rigid.velocity.magnitude;
		if (isDizziness()) {
			playDizziness();
			if(maxSpeed < normalMaxSpeed){
				maxSpeed = normalMaxSpeed;
			}
			rotateCar(bounceRotAngle,bounceRotTime);
			// Set after rotateCar because rotateCar returns early while this flag is true.
			isDizzinessStatus = true;
		}
		// Any collision, including with walls, makes the car lose control and enter the damped
		// state.
		lostCtrl = true;
		isDampingStatus = true;
		if (isEnemy (collision)) {
			//碰撞敌人设置上次碰撞时间
			int attackerID = 0;
			int attackerIndex = 0;
			// The attacker's id and index come from its PlayerCar component if there is one,
			// otherwise from EnemyCar. A repeat hit overwrites the stored time, so only the latest
			// hit counts.
			PlayerCar otherPlayer = collision.gameObject.GetComponent<PlayerCar>();
			if(otherPlayer!=null){
				attackerID = otherPlayer.playerID;
				attackerIndex = otherPlayer.carIndex;
			}
			else{
				EnemyCar enemy = collision.gameObject.GetComponent<EnemyCar>();
				attackerID = enemy.playerID;
				attackerIndex = enemy.carIndex;
			}
			lastCollisionTime = Time.time;
			if(attackDict.ContainsKey(attackerID)){
				attackDict[attackerID] = lastCollisionTime;
				playerIDIndexDict[attackerID] = attackerIndex;
			}
			else{
				attackDict.Add(attackerID,lastCollisionTime);
				playerIDIndexDict.Add(attackerID,attackerIndex);
			}
			rigid.drag = damping;
		}
		// Obstacles play their own "play" animation and apply wallDamping as drag in place of the
		// car-hit damping.
		if (isObstacle (collision)) {
			Animator animator = collision.gameObject.GetComponent<Animator>();
			animator.SetTrigger("play");
			rigid.drag = wallDamping;
		}
	}

	protected bool isDizziness(){
		return rigid.velocity.magnitude > minDizzinessSpeed;
	}

	protected virtual void OnCollisionExit2D(Collision2D collision){
		if (!enabled) {
			return;		
		}
		if (isEnemy( collision )) {
			//离开时交换速度完成
			Car selfCar = GetComponent<Car>();
			if(playerType == PlayerType.enPlayer){
				selfCar = GetComponent<PlayerCar>();
			}
			selfCar.hasExchangeSpeed = false;
			Car otherCar = collision.gameObject.GetComponent<Car>();
			if(otherCar.playerType == PlayerType.enPlayer){
				otherCar = collision.gameObject.GetComponent<PlayerCar>();
			}
			otherCar.hasExchangeSpeed = false;
		}
	}

	protected virtual void OnTriggerEnter2D(Collider2D other){
		if (!enabled) {
			return;		
		}
		// Further triggers are ignored until the pending judgment clears the flag or the car dies.
		if (hasTrigger) {
			return;
		}
		hasTrigger = true;
		StartCoroutine(handleTrigger(other));
	}

	bool isInDieArea(){
		// The RaycastHit2D converts to true when a collider on "DieLayer" is hit within 50 units.
		return Physics2D.Raycast (transform.position,transform.forward,50,1 << LayerMask.NameToLayer("DieLayer"));
	}

	IEnumerator handleTrigger(Collider2D other){
		// Re-checking after the delay lets a car that only brushed the trigger carry on;
		// hasTrigger is released so a later entry can be judged.
		yield return new WaitForSeconds(delayJudgeDieTime);
		if (!isInDieArea()) {
			hasTrigger = false;
			yield break;		
		}
		float speed = this.rigid.velocity.magnitude;
		if (speed > limitSpeed) {
			rigid.velocity = rigid.velocity/speed * limitSpeed;		
		}
		lostCtrl = true;
		rigid.drag = dieDamping;
		isDampingStatus = true;
		
		isOutBorder = true;
		// With its collider off, the falling car takes no further hits or speed swaps.
		PolygonCollider2D collider = transform.GetComponent<PolygonCollider2D>();
		if (collider.enabled) {
			collider.enabled = false;		
		}

		// With no car hit within suicideTime before the fall, it counts as a self-out. Otherwise
		// every attacker who hit within collisionInterval before the car entered the die area, or
		// after, gets the kill.
		if (Time.time - lastCollisionTime > suicideTime) {
			//自杀
			isKillSelf = true;
			Balance.inst.addSuicideNum(playerID);
		}
		else{
			// Subtracting the delay recovers roughly the moment the trigger was entered. With
			// collisionInterval 0.5 and entry at 10.0, a hit at 9.6 is credited (0.4) and one at
			// 9.4 is skipped (0.6).
			float nowTime = Time.time - delayJudgeDieTime;
			foreach(KeyValuePair<int, float> temp in attackDict){
				float deltaTime = nowTime - temp.Value;
				if(deltaTime > collisionInterval){
					continue;
				}

				balancePlayer.Add(temp.Key);
				Balance.inst.addKillNum(temp.Key);
				int self = playerID;
				if(playerType == PlayerType.enPlayer){
					PlayerCar tempCar = GetComponent<PlayerCar>();
					self = tempCar.playerID;
				}
				// Records attacker id, attacker car index, victim id and victim car index, in that
				// order.
				Honors.inst.pushHonor(temp.Key,playerIDIndexDict[temp.Key],self,carIndex);
				Car attacker = GameMgr.inst.getCar(temp.Key);
				if(attacker != null){
					attacker.killNum ++;
				}
				// Only a kill by the local player (playerSeedID) spawns an effect. Its prefab name
				// follows the main car's killNum, for example 3 loads "prefab/KillEffect/Kill_3",
				// under Canvas/MainPanel/KillParent.
				if(temp.Key == GameMgr.inst.playerSeedID){
					PlayerCar mainCar = getMainCar();
					if(mainCar != null){
						string path = "prefab/KillEffect/Kill_"+mainCar.killNum;
						GameObject go = (GameObject)GameObject.Instantiate(Resources.Load( path ),Vector3.zero,new Quaternion());
						Transform canvasTran = GameObject.Find("Canvas/MainPanel").transform;
						Transform tempTran = canvasTran.FindChild("KillParent");
						go.transform.SetParent(tempTran,false);
						PlaySound.playNormalSound(SoundName.ScoreSound);
					}
				}
			}
		}
		if (playerType == PlayerType.enPlayer) {
			PlaySound.playNormalSound(SoundName.DieSound);
		}

	}

	private PlayerCar getMainCar(){
		if (GameMgr.inst.mainCar == null) {
			return null;		
		}
		return GameMgr.inst.mainCar.GetComponent<PlayerCar>();
	}

	private void playDizziness(){
		// Instantiated copies get a "(Clone)" suffix, so this check keeps more than one effect
		// from stacking on the car.
		if (transform.FindChild ("xuanyun(Clone)") != null) {
			return;		
		}
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefab/xuanyun"));
		go.transform.SetParent(transform,false);
	}

	protected bool isEnemy(Collision2D collision){
		if (collision == null) {
			return false;		
		}
		Car car = collision.gameObject.GetComponent<Car>();
		if (car != null) {
			return true;		
		}
		return false;
	}

	public bool isDieArea(Collision2D collision){
		if (collision == null) {
			return false;		
		}
		if (collision.gameObject.tag.Equals("DieBorderTag")) {
			return true;		
		}
		return false;
	}

	protected bool isObstacle(Collision2D collision){
		if (collision == null) {
			return false;		
		}
		if (collision.gameObject.tag.Equals("ObstacleTag")) {
			return true;		
		}
		return false;
	}

	public void rotateCar(float angle,float duration){
		if (isDizzinessStatus) {
			return;
		}
		Vector3 temp = transform.eulerAngles;
		temp.z += angle;
		// DOKill(true) completes any running tween first, so rotations add to the finished angle.
		// FastBeyond360 lets a turn past 360 degrees play in full.
		transform.DOKill(true);
		transform.DORotate(temp,duration,RotateMode.FastBeyond360);
	}

	public void autoRotateCar(float angle){
		if (isDizzinessStatus) {
			return;
		}
		transform.DOKill(true);
		Vector3 temp = transform.localEulerAngles;
		temp.z += angle;
		transform.localEulerAngles = temp;
	}

	public void autoRotateHead(int dir,float duration){
		if (isLostCtrlStatus()) {
			return;		
		}
		Vector3 temp = headTran.localEulerAngles;
		// dir 2 tilts the head to 180 - leftHeadAngle (150 by default); any other value tilts it
		// to 180 + rightHeadAngle (210).
		if (dir == 2) {
			float angle = 180 - leftHeadAngle;
			if(temp.z != angle){
				temp.z = angle;
				headTran.localEulerAngles = temp;
			}
		}
		else {
			float angle = 180 + rightHeadAngle;
			if(temp.z != angle){
				temp.z = angle;
				headTran.localEulerAngles = temp;
			}
		}

	}

	public void resetHeadDir(){
		Vector3 temp = headTran.localEulerAngles;
		if(temp.z != 180){
			isResetHead = true;
			// Example: at 210 resetDir is -1, so updateHeadDir subtracts toward 180; at 150 it is
			// 1 and adds.
			resetDir = temp.z>180? -1:1;
			startResetHeadTime = Time.time;
		}

	}

	public void moveTo(GameObject go){
		Vector3 vec = go.transform.position - transform.position;
		vec.Normalize();
		transform.up = vec;
		// Zeroing x and y keeps the car flat in the 2D plane after transform.up is aimed at the
		// target.
		Vector3 euler = transform.localEulerAngles;
		euler.x = 0;
		euler.y = 0;
		transform.localEulerAngles = euler;
	}

	public bool sprint(){
		if (isLostCtrlStatus()) {
			return false;			
		}
		if (isProtectedStatus()) {
			return false;		
		}
		// The cooldown counts from the start of the last sprint, so with sprintCD 5 and
		// sprintDuration 2 there are 3 seconds between one sprint ending and the next.
		// startSprintTime starts at 0, so the first sprint also has to wait until Time.time
		// reaches sprintCD.
		if (Time.time - startSprintTime < sprintCD) {
			return false;		
		}
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("prefab/accelerate"));
		go.transform.SetParent(transform,false);

		rigid.velocity = transform.up * maxSprintSpeed;
		totalVelocity = maxSprintSpeed;
		startSprintTime = Time.time;
		isSprint = true;
		return true;
	}

	/// <summary>
	/// Checks isDampingStatus, not lostCtrl, so the head and sprint controls come back when the
	/// damped state clears.
	/// </summary>
	private bool isLostCtrlStatus(){
		if (isDampingStatus) {
			return true;		
		}
		if (isSprint) {
			return true;		
		}
		return false;
	}
}
