/*
 * Wires the login screen: refresh, start and feedback buttons plus the nickname label. The
 * nickname is the first entry of Global's generated name list. Global.getCarName maps player ID
 * 10000 to that same entry, so the player sees the name their car will show. Start loads scene
 * Stage_1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Login : MonoBehaviour {

	Text nickNameText;

	void Start () {

		Transform refreshBtn = transform.FindChild("Login/refreshBtn");
		Button button = refreshBtn.GetComponent<Button>();
		button.onClick.AddListener(onClickRefreshBtn);

		Transform nickName = transform.FindChild("Login/nickName");
		nickNameText = nickName.GetComponent<Text>();

		Button startBtn = transform.FindChild("Login/start").GetComponent<Button>();
		startBtn.onClick.AddListener(onClickStart);

		Button feedBackBtn = transform.FindChild("Login/wanjiafkBtn").GetComponent<Button>();
		feedBackBtn.onClick.AddListener(onClickFeedBackBtn);

		initName();//初始化名字
	}

	void initName()
	{
		List<string> names = Global.inst.getAllCarName();
		 nickNameText.text = names[0]; //取出第一个名字。
	}

	public void onClickRefreshBtn()
	{
		// Each refresh regenerates the whole list, so the names later shown for AI cars change
		// too.
		List<string> names = Global.inst.getAllCarName();
		nickNameText.text = names[0]; //取出第一个名字。
	}

	public void onClickStart()
	{
		SceneManager.LoadScene("Stage_1");
	}

	public void onClickFeedBackBtn()
	{
		// Show is called only when KTPlay reports itself enabled.
		if(KTPlay.IsEnabled()) 
		{ 
			KTPlay.Show(); 
		}
	}

	void Update () {
	
	}
}
