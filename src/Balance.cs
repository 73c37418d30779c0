/*
 * Tracks per-player match statistics for the end-of-match summary: a kill leaderboard, each
 * player's best kill streak and each player's suicide count. Awake publishes the instance through
 * the static inst field. Start then seeds maxCar consecutive player IDs, beginning at
 * GameMgr.inst.playerSeedID, with zero counts and builds a hidden BalancePanel under the Canvas.
 * Other code reports events through the add methods. The query methods read the leaders and the
 * figures for playerSeedID, which they treat as the local player.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

//数据结算
public class Balance : MonoBehaviour {
    public static Balance inst;
    /// <summary>
    /// 结算面板
    /// </summary>
    public GameObject balanceObj = null;
    /// <summary>
    /// 结算面板上头像列表
    /// </summary>
    public List<Sprite> headImg = new List<Sprite>();
    /// <summary>
    /// 图片数值列表
    /// </summary>
    public List<Sprite> numImg = new List<Sprite>();
    /// <summary>
    /// 击杀数排行
    /// </summary>
    public List<ScoreRank> carKillScore = new List<ScoreRank>();
    /// <summary>
    /// 车辆最高连续击杀数
    /// </summary>
    public Dictionary<int, int> continuedKillDict = new Dictionary<int, int>();
    /// <summary>
    /// 车辆自杀数
    /// </summary>
    public Dictionary<int, int> suicideKillDict = new Dictionary<int, int>();
    void Awake() {
        inst = this;
    }
	// Use this for initialization
	void Start () {
        //设置计数器
        init();
    }
    //初始化各个参数
    private void init() {
        this.carKillScore.Clear();
        for (int i = GameMgr.inst.playerSeedID; i < GameMgr.inst.playerSeedID + GameMgr.inst.maxCar; i++) {
            ScoreRank scoreRank = new ScoreRank();
            scoreRank.playerID = i;
            scoreRank.score = 0;
            this.carKillScore.Add(scoreRank);
            // Dictionary.Add throws on a duplicate key, so init must run only once and only while
            // both dictionaries are empty.
            this.continuedKillDict.Add(i, 0);
            this.suicideKillDict.Add(i, 0);
        }
        Transform parentTran = GameObject.Find("Canvas").transform;
        // A GameObject named Canvas must exist in the scene. The panel is deactivated right away
        // so it stays hidden until something shows it.
        balanceObj = Instantiate(Resources.Load("prefab/BalancePanel"), parentTran) as GameObject;
        balanceObj.AddComponent<BalancePanel>();
        balanceObj.SetActive(false);
    }
    /// <summary>
    /// 增加击杀数排行榜数据
    /// </summary>
    /// <param name="playerID">玩家id</param>
    public void addKillNum(int playerID) {
        for (int i = 0; i < this.carKillScore.Count; i++) {
            // IDs missing from the leaderboard are ignored, so no entry is created for them.
            if (this.carKillScore[i].playerID == playerID) {
                ScoreRank scoreRank = this.carKillScore[i];
                scoreRank.score++;
                this.carKillScore.RemoveAt(i);
                this.carKillScore.Add(scoreRank);
                // List.Sort orders the entries by ScoreRank's own comparison. Index 0 and the rank
                // that getPlayerRank derives from an entry's position both depend on that
                // ordering.
                carKillScore.Sort();
                break;
            }
        }
    }
    /// <summary>
    /// 增加连续击杀数
    /// </summary>
    /// <param name="playerID">玩家id</param>
    /// <param name="num">连续击杀数</param>
    public void addContinueKillNum(int playerID, int num) {
        if (this.continuedKillDict.ContainsKey(playerID)) {
            int num2 = this.continuedKillDict[playerID];
            // The dictionary keeps the highest streak: with 3 stored, a report of 2 leaves 3 and a
            // report of 5 replaces it.
            if (num2 < num) {
                this.continuedKillDict[playerID] = num;
            }
        } else {
            this.continuedKillDict.Add(playerID, num);
        }
    }
    /// <summary>
    /// 增加自杀数量
    /// </summary>
    /// <param name="playerID">玩家id</param>
    public void addSuicideNum(int playerID) {
        if (this.suicideKillDict.ContainsKey(playerID)) {
            this.suicideKillDict[playerID]++;
        } else {
            this.suicideKillDict.Add(playerID, 1);
        }
    }
    //获取击杀数最多的玩家id
    public int getMostKillNumPlayer() {
        // This throws if the leaderboard is empty, as it is when maxCar is 0 or before init has
        // run.
        return carKillScore[0].playerID;
    }

    //获取击杀数最多的玩家击杀数
    public int getMostKillNum() {
        return carKillScore[0].score;
    }

    //获取连续击杀最多的玩家id
    public int getMostContinuedPlayer() {

        int num = 0;
        int value = 0;
        foreach (KeyValuePair<int, int> current in this.continuedKillDict) {
            // The >= test lets a tie go to the key enumerated later. When every value is 0, the
            // last key enumerated wins. An empty dictionary returns 0.
            if (current.Value >= num) {
                value = current.Key;
                num = current.Value;
            }
        }
        return value;
    }

    //获取连续击杀最多的玩家的连续击杀数
    public int getMostContinueNum() {
        int num = 0;
        foreach (KeyValuePair<int, int> current in this.continuedKillDict) {
            if (current.Value >= num) {
                num = current.Value;
            }
        }
        return num;
    }

    //获取自杀数最多的玩家id
    public int getMostSuicidePlayer() {
        int num = 0;
        int value = 0;
        foreach (KeyValuePair<int, int> current in this.suicideKillDict) {
            // Ties and an all-zero dictionary resolve in the same way as getMostContinuedPlayer.
            if (current.Value >= num) {
                value = current.Key;
                num = current.Value;
            }
        }
        return value;
    }

    //获取自杀数最多的玩家的自杀数
    public int getMostSuicideNum() {
        int num = 0;
        foreach (KeyValuePair<int, int> current in this.suicideKillDict) {
            if (current.Value >= num) {
                num = current.Value;
            }
        }
        return num;
    }
    //获取玩家击杀数
    public int getPlayerKillNum() {
        for (int i = 0; i < this.carKillScore.Count; i++) {
            if (this.carKillScore[i].playerID == GameMgr.inst.playerSeedID) {
                return this.carKillScore[i].score;
            }
        }
        return 0;
    }
    //获取玩家排名
    public int getPlayerRank() {

        for (int i = 0; i < this.carKillScore.Count; i++) {
            if (this.carKillScore[i].playerID == GameMgr.inst.playerSeedID) {
                // Ranks are 1-based, so index 0 is reported as rank 1.
                return i + 1;
            }
        }
        // When the local player is not on the leaderboard, the method still reports first place.
        return 1;
    }
    //获取玩家自杀数
    public int getPlayerSuicideNum() {
        if (this.suicideKillDict.ContainsKey(GameMgr.inst.playerSeedID)) {
            return this.suicideKillDict[GameMgr.inst.playerSeedID];
        }
        return 0;
    }
    //获取玩家连续击杀数
    public int getPlayerContinueNum() {
        if (this.continuedKillDict.ContainsKey(GameMgr.inst.playerSeedID)) {
            return this.continuedKillDict[GameMgr.inst.playerSeedID];
        }
        return 0;
    }
    // Update is called once per frame
    void Update () {
	
	}
}
