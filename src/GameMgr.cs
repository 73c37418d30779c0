/*
 * Runs one timed match. Start loads AI parameter groups from an XML text asset, prepares spawn
 * bookkeeping, spawns the player car plus seven AI cars, resets the score list and starts the
 * background music. Each car comes from one of eight prefabs. A prefab index stays reserved in
 * spawnCarDict until resetCarUnused frees it, and a spawn point is reused only after
 * spawnIntervalTime seconds. Cars are tracked by player ID, 10000 for the player and 10001 to
 * 10007 for AI cars, in carDict and carPlayerIDIndex. Update counts duration down once per second
 * and opens the result panel at zero.
 */
using UnityEngine;
using EC;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// 管理日期，和一些全局的数据
/// </summary>
public class GameMgr : MonoBehaviour {

	/// <summary>
	/// Set by Update when the countdown ends, after which Update does nothing. PlayerCar reads it
	/// to stop its halo countdown and its collision sounds.
	/// </summary>
	[HideInInspector]
	public bool isGameOver = false;
	/// <summary>
	/// Collects frame time until one second has passed, then drives one step of the duration
	/// countdown.
	/// </summary>
	float elapseTime = 0;

	/// <summary>
	/// Assigned in Awake; other scripts reach the match state through it.
	/// </summary>
	public static GameMgr inst;

	public GameObject mainCar;
	//duration = 180  3分钟
	public int duration = 180;//在inspector上指定 

	/// <summary>
	/// Prefab names under prefab/ in Resources. A position in this array is the car index stored on
	/// each car and used as the key of spawnCarDict.
	/// </summary>
	string[] cars = new string[]{"car_001","car_002","car_003","car_004","car_005","car_006","car_007","car_008"};

	/// <summary>
	/// 玩家的评分列表
	/// </summary>
	public List<ScoreRank> playerScoreRank = new List<ScoreRank>();

	/// <summary>
	/// AI 的xml 配置项
	/// </summary>
	Dictionary<int,GroupAIConfig> aiConfigDict = new Dictionary<int, GroupAIConfig>();

	/// <summary>
	/// 一个默认的玩家ID。 可以区分玩家，一共有8辆车，8辆车对应8个ID。
	/// </summary>
	public readonly int playerSeedID = 10000;
	/// <summary>
	/// Together with playerSeedID this gives IDs 10000 to 10007, and initScore creates one score
	/// entry for each.
	/// </summary>
	public readonly int maxCar = 8;//一共只有8辆车。

	///存储刷车的位置信息
	Dictionary<int,float> spawnTimeDict = new Dictionary<int, float>();

	/// <summary>
	/// Seconds a spawn point stays blocked after use, checked in getRandomSpawnPos.
	/// </summary>
	readonly float spawnIntervalTime = 5;//刷车的时间间隔。
	/// <summary>
	/// Spawn points are keyed 1 to 8 to match scene objects named spawnEnemyPoint1 to
	/// spawnEnemyPoint8.
	/// </summary>
	readonly int spawnPosNum = 8;//一共8个刷车点。


	/// <summary>
	/// Keyed by car index 0 to 7. The value is 1 while a live car uses that prefab and 0 when
	/// getRandomCar may pick it.
	/// </summary>
	Dictionary<int,int> spawnCarDict = new Dictionary<int, int>();



	/// <summary>
	/// Halo seconds left at which the countdown sound plays; read by spawnPlayerImp and PlayerCar.
	/// </summary>
	public readonly int countDownTime = 3;//倒计时3秒。

	///车的ID，车的对象。
	public Dictionary<int,Car> carDict = new Dictionary<int, Car>();//所有车的对象。
	///车的ID，车的类型
	public Dictionary<int,int> carPlayerIDIndex = new Dictionary<int, int>();//车的资源。


	void Awake()
	{
		// Set before any Start runs, so other components can use inst from their own Start.
		inst = this;
	}

	/// <summary>
	/// The order matters: initRole spawns cars, and the spawn helpers read aiConfigDict,
	/// spawnTimeDict and spawnCarDict, so loadAIXml and initSpawn must run first.
	/// </summary>
	void Start () {
		loadAIXml();
		initSpawn();
		initRole();
		initScore();
		PlaySound.playBattleBackGroundSound();
	}

	/// <summary>
	/// 从Xml 中加载AI 信息。
	/// </summary>
	void loadAIXml()
	{
		// Expects a text asset at xml/ai whose root config element holds record elements with an
		// id, each holding radar elements with an index.
		TextAsset textAsset = Resources.Load("xml/ai",typeof(TextAsset)) as TextAsset;

		XmlDocument xml = new XmlDocument();
		xml.LoadXml(textAsset.text);
		XmlElement rootXml = xml.SelectSingleNode("/config") as XmlElement;
		XmlNodeList nodeList = rootXml.SelectNodes("record");
		foreach (XmlElement node in nodeList) {
			GroupAIConfig groupAIConfig = new GroupAIConfig();
			groupAIConfig.paramDict = new Dictionary<int, List<AICarParam>>();
	
			int configID = int.Parse(node.GetAttribute("id"));
			XmlNodeList radarNodeList = node.SelectNodes("radar");

			foreach (XmlElement radarNode in radarNodeList) {
				int radarID = int.Parse(radarNode.GetAttribute("index"));
				// A radar with a normal attribute stores a list of one parameter set. Any other
				// radar stores three, in the fixed order dieInfo, bounceInfo, otherCarInfo.
				if(radarNode.HasAttribute("normal"))
				{
					string normalStr =radarNode.GetAttribute("normal");
					AICarParam carParam = loadParam(normalStr);

					List<AICarParam> list = new List<AICarParam>();
					list.Add(carParam);
					// Add throws if one record repeats a radar index.
					groupAIConfig.paramDict.Add(radarID,list);
				}
				else
				{
					//死亡参数，碰壁参数，碰允许参数
					List<AICarParam> list = new List<AICarParam>();
					string dieParamString = radarNode.GetAttribute("dieInfo");
					AICarParam carDieParam = loadParam(dieParamString);
					list.Add(carDieParam);

					string bounceString = radarNode.GetAttribute("bounceInfo");
					AICarParam carBounceParam = loadParam(bounceString);
					list.Add(carBounceParam);

					string otherCarString = radarNode.GetAttribute("otherCarInfo");
					AICarParam otherCarParam = loadParam(otherCarString);
					list.Add(otherCarParam);

					groupAIConfig.paramDict.Add(radarID,list);
				}
			}

			// Add throws if two records share an id. generateEnemy and spawnEnemy also need the
			// ids to run from 1 to Count without gaps.
			aiConfigDict.Add(configID,groupAIConfig);


		}
	}

	/// <summary>
	/// Parses ten slash-separated fields in fixed order, with fields 0 and 9 as int and fields 1 to
	/// 8 as float. Fewer than ten fields throws IndexOutOfRangeException and a non-number throws
	/// FormatException. float.Parse follows the current culture's decimal separator.
	/// </summary>
	AICarParam loadParam(string str)
	{
		string[] arr = str.Split('/');
		AICarParam param = new AICarParam ();
		param.carDistance = int.Parse(arr[0]);
		param.carleftProbability = float.Parse(arr[1]);
		param.carLeftAngle = float.Parse(arr[2]);
		param.carrightProbability = float.Parse(arr[3]);
		param.carRightAngle = float.Parse(arr[4]);
		param.carthroughProbability = float.Parse(arr[5]);
		param.carsprintProbability = float.Parse(arr[6]);
		param.carTracePlayerProbability = float.Parse(arr[7]);
		param.carTraceSpawnProbability = float.Parse(arr [8]);
		param.carSpawnIndex = int.Parse(arr[9]);
		return param;
	}


	/// <summary>
	/// 初始化分数集合
	/// <note>
	/// 在提出玩家的同时，分数也要清除，不管玩家是否在分数集合中进行过初始化。
	/// </note>
	/// </summary>
	void initScore()
	{
		// Rebuilds eight zero-score entries for IDs 10000 to 10007, with the player first.
		playerScoreRank.Clear();
		for (int i=playerSeedID; i< playerSeedID+maxCar;i++) {
			ScoreRank scoreRank = new ScoreRank();
			scoreRank.playerID = i;
			scoreRank.score = 0;
			playerScoreRank.Add(scoreRank);
		}
	}

	/// <summary>
	/// 初始化Spawn的时间和车信息
	/// </summary>
	void initSpawn()
	{
		// Spawn times start at 0, which getRandomSpawnPos treats as never used, and all car slots
		// start free. Point keys run 1 to 8 while car keys run 0 to 7, matching the scene object
		// names and the cars array. A second call would throw from Dictionary.Add.
		for(int i=1; i<=spawnPosNum; i++){
			spawnTimeDict.Add(i,0);
			spawnCarDict.Add(i-1,0);
		}
	}






	void initRole()
	{
		// The int form of Random.Range excludes its upper bound, so count is 1 to 7. The two loops
		// together always cover i = 1 to 7, giving seven AI cars with IDs 10001 to 10007 whatever
		// count is.
		int count= Random.Range(1,maxCar);
		Vector3 pos = getRandomSpawnPos();
		// The player spawns first, so it picks from all eight prefabs and all spawn points.
		spawnPlayerImp(pos);
		for(int i=1; i<count; i++){

			generateEnemy(i);

		}
		//剩下的全部赋AI。
		for(int i=count; i<=maxCar-1;i++){
			generateEnemy(i);
		}

	}

	/// <summary>
	/// A prefab may carry both car scripts. PlayerCar is disabled and an EnemyCar is ensured, so
	/// the car is AI driven. Its ID is playerSeedID + i, so i = 3 gives 10003.
	/// </summary>
	void generateEnemy(int i)
	{
		Vector3 pos = getRandomSpawnPos();
		int carIndex = getRandomCar();
		string carName = cars[carIndex];
		string filePath = "prefab/" + carName;
		GameObject go = Instantiate(Resources.Load(filePath),pos,default(Quaternion)) as GameObject;

		spawnHalo(go);

		if(go.GetComponent<PlayerCar>() != null){
			go.GetComponent<PlayerCar>().enabled= false;
		}
		if(go.GetComponent<EnemyCar>() == null){
			go.AddComponent<EnemyCar>(); 
		}
		EnemyCar enemyCar = go.GetComponent<EnemyCar>();


		//设置ai的属性
		int configID = Random.Range(1,aiConfigDict.Count + 1);
		// configID is 1 to Count, so the XML ids must be exactly 1 to Count or this lookup throws
		// KeyNotFoundException.
		enemyCar.groupAiConfig = aiConfigDict[configID];
		enemyCar.playerID = playerSeedID+i;
		enemyCar.carIndex = carIndex;
		addCarDict(playerSeedID+i,enemyCar);
		addCarIndex(playerSeedID+i,carIndex);
	}


	/// <summary>
	/// Collects the free car indexes, picks one uniformly and marks it used. With all eight taken
	/// it falls back to index 3, which two live cars then share.
	/// </summary>
	int getRandomCar()
	{
		//carSpawn 初始化为未被使用。
		List<int> unusedCarList = new List<int>();
		foreach (KeyValuePair<int,int> item in spawnCarDict) {
			if(item.Value == 0){
				unusedCarList.Add(item.Key);
			}
		}
		int carIndex = 3;
		if(unusedCarList.Count> 0){
			int id = Random.Range(0,unusedCarList.Count);
			carIndex = unusedCarList[id];
		}

		//查询出一个未使用的车，使用。
		spawnCarDict[carIndex] = 1;
		return carIndex;
	}

	/// <summary>
	/// 车被销毁的时候，需要把此位置重新赋值为,重刷的时候，从未使用的列表中寻找集合在随机一个位置。
	/// </summary>
	/// <param name="carIndex">Car index.</param>
	public void resetCarUnused(int carIndex)
	{
		// Frees the prefab index so that getRandomCar can pick it again.
		spawnCarDict[carIndex] = 0;
	}

	GameObject spawnHalo( GameObject go)
	{
		GameObject halo = Instantiate(Resources.Load("prefab/halo")) as GameObject;
		// worldPositionStays false keeps the halo's prefab-local offset, so it sits on the car and
		// moves with it.
		halo.transform.SetParent(go.transform,false);
		halo.name = "halo";
		return halo;
	}

	/// <summary>
	/// 重新生成玩家的车。
	/// </summary>
	public void spawnPlayer()
	{
		Vector3 pos = getRandomSpawnPos();
		spawnPlayerImp(pos);
	}

	/// <summary>
	/// The player car takes its tuning from the prefab's EnemyCar. Each value is copied into
	/// PlayerCar and EnemyCar is disabled, so the prefab must carry an EnemyCar or the copy throws
	/// NullReferenceException.
	/// </summary>
	void spawnPlayerImp(Vector3 pos)
	{
		int carIndex = getRandomCar();
		string carName = cars[carIndex];
		string filePath = "prefab/" + carName;
		// mainCar now points at the new car; this method does not destroy the previous one.
		mainCar = Instantiate(Resources.Load(filePath),pos,default(Quaternion)) as GameObject;
		GameObject halo = spawnHalo(mainCar);
		//设置光环的时间参数
		float autoDestroyTime = halo.GetComponent<AutoDestroy>().delayTime;
		//设置玩家车辆的数据
		EnemyCar enemycar = mainCar.GetComponent<EnemyCar>();
		enemycar.enabled = false;

		if(mainCar.GetComponent<PlayerCar>()==null){
			mainCar.AddComponent<PlayerCar>();
		}
		PlayerCar mainPlayerCar = mainCar.GetComponent<PlayerCar>();
		mainPlayerCar.playerID = playerSeedID; //玩家只能有一个固定的ID。
		mainPlayerCar.force = enemycar.force;  //动力参数.
		mainPlayerCar.maxSpeed  = enemycar.maxSpeed;
		mainPlayerCar.collisionInterval = enemycar.collisionInterval;
		mainPlayerCar.suicideTime = enemycar.suicideTime;

		mainPlayerCar.delaySpawnTime = enemycar.delaySpawnTime;
		mainPlayerCar.maxSprintSpeed = enemycar.maxSprintSpeed;
		mainPlayerCar.sprintDuration = enemycar.sprintDuration;
		mainPlayerCar.sprintCD = enemycar.sprintCD;
		mainPlayerCar.damping = enemycar.damping;
		mainPlayerCar.minSpeed = enemycar.minSpeed;
		mainPlayerCar.bounceRotAngle = enemycar.bounceRotAngle;
		mainPlayerCar.bounceRotTime = enemycar.bounceRotTime;
		mainPlayerCar.leftHeadAngle = enemycar.leftHeadAngle;
		mainPlayerCar.rightHeadAngle = enemycar.rightHeadAngle;
		mainPlayerCar.resetHeadTime = enemycar.resetHeadTime;
		mainPlayerCar.carIndex = carIndex;
		// The halo's AutoDestroy delay becomes the player's countdown in whole seconds. The cast
		// truncates, so 3.8 becomes 3.
		mainPlayerCar.haloDuration = (int)autoDestroyTime;

		mainPlayerCar.delayDieTime = enemycar.delayDieTime;
		mainPlayerCar.dieDamping = enemycar.dieDamping;
		mainPlayerCar.minDizzinessSpeed = enemycar.minDizzinessSpeed;
		mainPlayerCar.limitSpeed = enemycar.limitSpeed;
		mainPlayerCar.velocityCurve = enemycar.velocityCurve;

		// PlayerCar plays the countdown sound only when its counter drops to countDownTime, which
		// cannot happen if the counter starts at or below 3, so that case is played here.
		if(mainPlayerCar.haloDuration <= countDownTime){
			PlaySound.playNormalSound(SoundName.CountDownSound);
		}

		addCarDict(playerSeedID,mainPlayerCar);
		addCarIndex(playerSeedID,carIndex);

	}

	void addCarDict(int playerID,Car c)
	{
		// Respawns reuse IDs, so an existing entry is replaced and the ID always maps to the
		// newest car.
		if(carDict.ContainsKey(playerID)){
			carDict[playerID] = c;
		}
		else{
			carDict.Add(playerID,c);
		}
	}

	void addCarIndex(int playerID,int index)
	{
		if(carPlayerIDIndex.ContainsKey(playerID)){
			carPlayerIDIndex[playerID] = index;
		}
		else{
			carPlayerIDIndex.Add(playerID,index);
		}
	}


	public void spawnCar(int id,PlayerType type,float delayTime)
	{
		// The coroutine runs on GameMgr. It ends early if GameMgr is destroyed or its GameObject
		// is deactivated before delayTime passes.
		StartCoroutine(delaySpawn(id,type,delayTime));
	}

	IEnumerator delaySpawn(int id,PlayerType type,float delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		// Player respawns ignore id and always use playerSeedID.
		if(type == PlayerType.enPlayer){
			spawnPlayer();
		}else{
			spawnEnemy(id);
		}
	}

	/// <summary>
	/// Works like generateEnemy but takes the player ID from the caller, so a respawned AI car
	/// keeps its ID and replaces its old entries.
	/// </summary>
	public void spawnEnemy(int id)
	{
		Vector3 pos = getRandomSpawnPos();
		int carIndex = getRandomCar();
		string carName = cars[carIndex];
		string filePath = "prefab/" + carName;
		GameObject new_go = Instantiate(Resources.Load(filePath),pos,default(Quaternion)) as GameObject;
		spawnHalo(new_go);
		if(new_go.GetComponent<PlayerCar>() != null){
			new_go.GetComponent<PlayerCar>().enabled= false;
		}
		if(new_go.GetComponent<EnemyCar>() == null){
			new_go.AddComponent<EnemyCar>(); 
		}
		EnemyCar enemyCar = new_go.GetComponent<EnemyCar>();

		//随机产生ai 的列表
		int configID = Random.Range(1,aiConfigDict.Count + 1);
		enemyCar.groupAiConfig = aiConfigDict[configID];
		enemyCar.playerID = id; //这个id由外面提供对应的就是一个敌车的id。
		enemyCar.carIndex = carIndex;

		addCarDict(id,enemyCar);
		addCarIndex(id,carIndex);
	}

	public Car getCar(int playerID)
	{
		if(carDict.ContainsKey(playerID)){
			return carDict[playerID];
		}
		// Unknown IDs give null, so callers have to check the result.
		return null;
	}



	/// <summary>
	/// A point is eligible if it was never used (time 0) or was last used at least
	/// spawnIntervalTime seconds ago. For example, a point used at 12.0 s is blocked at 16.5 s and
	/// eligible at 17.0 s. If no point is eligible, point 1 is used. The chosen point's time is
	/// then set to now.
	/// </summary>
	Vector3 getRandomSpawnPos()
	{
		List<int> timeArrList = new List<int>();
		foreach (KeyValuePair<int,float> item in spawnTimeDict) {
			if(item.Value == 0){
				timeArrList.Add(item.Key);
			}
			else if(Time.time - item.Value >= spawnIntervalTime){//当前时间 - 上次使用的时间 > 5秒
				timeArrList.Add(item.Key);
			}
		}
		int spawnPos = 1;//默认为第一个位置。
		if(timeArrList.Count> 0){
			int id = Random.Range(0,timeArrList.Count);
			spawnPos = timeArrList[id];
		}
		string spawnPosName = "spawnEnemyPoint" + spawnPos;
		spawnTimeDict[spawnPos] = Time.time;
		// The point is looked up by name on each call, so the scene must hold objects
		// spawnEnemyPoint1 to spawnEnemyPoint8.
		Vector3 pos = GameObject.Find(spawnPosName).transform.position;
		pos.z = -3;
		return pos;
	}
		

	void Update () {
		if(isGameOver){
			return;
		}

		// elapseTime is reset to 0 rather than reduced by 1, so the overshoot of each second is
		// dropped. With duration 2, the first second brings it to 1. The next second sets it to 0,
		// ends the match and shows the balance screen, so a match lasts about duration seconds.
		if(elapseTime < 1){
			elapseTime+= Time.deltaTime;
		}else{
			elapseTime = 0;
			if(duration > 1){
				duration--;
			}
			else{
				duration = 0;
				isGameOver = true;
				showBalance();
			}
		}
			
	}

	/// <summary>
	/// 显示结算界面
	/// </summary>
	void showBalance()
	{
		// Stops the battle music by destroying its object. Balance.inst must exist, but a missing
		// balanceObj is skipped.
		Destroy(PlaySound.battleBackGroundSoundObj);
		GameObject go = Balance.inst.balanceObj;
		if(go != null){
			go.SetActive(true);
		}
	}

	public void addScore(int playerID)
	{
		// Only the first entry with a matching ID is scored, and an unknown ID changes nothing.
		// The updated entry is moved to the end and the list is re-sorted, so after each point the
		// order follows ScoreRank's own comparison.
		for (int i=0; i<playerScoreRank.Count; i++) {
			ScoreRank obj = playerScoreRank[i];
			if(obj.playerID == playerID){
				obj.score++;
				playerScoreRank.RemoveAt(i);
				playerScoreRank.Add(obj);
				playerScoreRank.Sort();
				break;
			}
		}
	}

}
