/*
 * Builds the end-of-match results screen and wires its two buttons to scene changes. Start hooks
 * up the "back" and "again" buttons, fills the panel through showBalance, then plays the balance
 * sound. showBalance fills three leader sections (KillMvpBG, bestimgBG, suicideBG) from
 * Balance.inst, each with a head sprite, a car name and a count drawn as digit sprites. It then
 * writes the local player's stats as plain text under myselfBG. Every lookup is by child path, so
 * each path must match the prefab hierarchy.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class BalancePanel:MonoBehaviour {

	// Use this for initialization
	void Start () {

		Button back = transform.FindChild("back").GetComponent<Button>();
		back.onClick.AddListener(onBackClick);
		Button again = transform.FindChild("again").GetComponent<Button>();
		again.onClick.AddListener(onAgainClick);
		showBalance();
        PlaySound.playNormalSound(SoundName.BalanceSound);
	}

	public void onBackClick(){
		
        // Back loads the "Login" scene and again loads "Stage_1"; either way this panel is
        // unloaded along with the current scene.
        SceneManager.LoadScene("Login");

	}

	public void onAgainClick(){

		
        SceneManager.LoadScene("Stage_1");

	}

	private void showBalance(){

		// The returned index is used two ways: directly as the key for the car name, and through
		// GameMgr.inst.carPlayerIDIndex to pick the head sprite.
		int index = Balance.inst.getMostKillNumPlayer();
		int playerIndex = GameMgr.inst.carPlayerIDIndex[index];
		int num = Balance.inst.getMostKillNum();
		string name = Global.inst.getCarName(index);

		Image headImg = transform.FindChild("KillMvpBG/head").GetComponent<Image>();
		headImg.sprite = Balance.inst.headImg[playerIndex];

		Text nameText = transform.FindChild("KillMvpBG/name").GetComponent<Text>();
		nameText.text = name;

		Image killimg = transform.FindChild("KillMvpBG/konumimg").GetComponent<Image>();
		Image killimg1 = transform.FindChild("KillMvpBG/konumimg1").GetComponent<Image>();
		// Counts are drawn with one or two sprites from numImg. For 12, 12/10 is 1, so the first
		// image shows numImg[1] and the second, made visible, shows numImg[2]. For 7 or 0, only
		// the first image is used (numImg[7] or numImg[0]) and the second is hidden.
		if (num/10 >0) {
			int temp = num%10;
			killimg.sprite = Balance.inst.numImg[num/10];
			killimg1.gameObject.SetActive(true);
			killimg1.sprite = Balance.inst.numImg[temp];
		}
		else {
			killimg.sprite = Balance.inst.numImg[num%10];
			killimg1.gameObject.SetActive(false);
		}

		// Same steps for the bestimgBG section, reusing index, playerIndex, num and name.
		index = Balance.inst.getMostContinuedPlayer();
		playerIndex = GameMgr.inst.carPlayerIDIndex[index];
		num = Balance.inst.getMostContinueNum();
		name = Global.inst.getCarName(index);

		Image headImg1 = transform.FindChild("bestimgBG/head").GetComponent<Image>();
		headImg1.sprite = Balance.inst.headImg[playerIndex];

		Text nameText1 = transform.FindChild("bestimgBG/name").GetComponent<Text>();
		nameText1.text = name;

		Image killimg2 = transform.FindChild("bestimgBG/konumimg").GetComponent<Image>();
		Image killimg3 = transform.FindChild("bestimgBG/konumimg1").GetComponent<Image>();
		if (num/10 >0) {
			int temp = num%10;
			killimg2.sprite = Balance.inst.numImg[num/10];
			killimg3.gameObject.SetActive(true);
			killimg3.sprite = Balance.inst.numImg[temp];
		}
		else {
			killimg2.sprite = Balance.inst.numImg[num%10];
			killimg3.gameObject.SetActive(false);
		}

		// Same steps for suicideBG, whose digit images are named numImg and numImg1 instead of
		// konumimg and konumimg1.
		index = Balance.inst.getMostSuicidePlayer();
		playerIndex = GameMgr.inst.carPlayerIDIndex[index];
		num = Balance.inst.getMostSuicideNum();
		name = Global.inst.getCarName(index);

		Image headImg2 = transform.FindChild("suicideBG/head").GetComponent<Image>();
		headImg2.sprite = Balance.inst.headImg[playerIndex];

		Text nameText2 = transform.FindChild("suicideBG/name").GetComponent<Text>();
		nameText2.text = name;

		Image killimg4 = transform.FindChild("suicideBG/numImg").GetComponent<Image>();
		Image killimg5 = transform.FindChild("suicideBG/numImg1").GetComponent<Image>();
		if (num/10 >0) {
			int temp = num%10;
			killimg4.sprite = Balance.inst.numImg[num/10];
			killimg5.gameObject.SetActive(true);
			killimg5.sprite = Balance.inst.numImg[temp];
		}
		else {
			killimg4.sprite = Balance.inst.numImg[num%10];
			killimg5.gameObject.SetActive(false);
		}

		int myKillNum = Balance.inst.getPlayerKillNum();
		int myRank = Balance.inst.getPlayerRank();
		int mySuicideNum = Balance.inst.getPlayerSuicideNum();
		int myContinueNum = Balance.inst.getPlayerContinueNum();

		// playerSeedID serves as the local player's index and goes through the same name and head
		// lookups as the leaders.
		name = Global.inst.getCarName(GameMgr.inst.playerSeedID);
		Text myNameText = transform.FindChild("myselfBG/myNameText").GetComponent<Text>();
		myNameText.text = name;

		playerIndex = GameMgr.inst.carPlayerIDIndex[GameMgr.inst.playerSeedID];
		Image headImg3 = transform.FindChild("myselfBG/head").GetComponent<Image>();
		headImg3.sprite = Balance.inst.headImg[playerIndex];
		Text killNumText = transform.FindChild("myselfBG/konum").GetComponent<Text>();
		killNumText.text = myKillNum.ToString();
		Text rankText = transform.FindChild("myselfBG/paiming").GetComponent<Text>();
		rankText.text = myRank.ToString();
		Text suicideText = transform.FindChild("myselfBG/suicide").GetComponent<Text>();
		suicideText.text = mySuicideNum.ToString();
		Text continueText = transform.FindChild("myselfBG/sequenceKO").GetComponent<Text>();
		continueText.text = myContinueNum.ToString();

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
