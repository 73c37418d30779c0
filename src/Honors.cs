/*
 * Shows a kill feed. pushHonor builds a panel from the HonorPanel prefab with both car names from
 * Global and both head sprites, stacks it under HonorParent and records its creation time. Each
 * frame, updateHonor destroys panels older than duration seconds, and refreshLayout restacks the
 * rest from the top. A panel's slot is its position in honors times the height of its BG image
 * plus a 20 unit gap.
 */
using UnityEngine;
using EC;
using UnityEngine.UI;
using System.Collections.Generic;

public class Honors : MonoBehaviour {

	public static Honors inst;

	Transform parent;

	/// <summary>
	/// Seconds each panel stays visible before updateHonor removes it.
	/// </summary>
	public float duration = 5;//显示的时间调整。
	public List<HonorInfo> honors = new List<HonorInfo>();

	/// <summary>
	/// Indexed by car index, so it needs one sprite for each prefab in GameMgr's cars array.
	/// </summary>
	public List<Sprite> headImgList = new List<Sprite>();


	float imgHeight = 45;
	void Awake()
	{
		inst = this;
	}
	void Start () {
		//荣誉面板的父对象。
		parent = GameObject.Find("Canvas/MainPanel/HonorParent").transform;
	}


	/// <summary>
	/// 加入荣誉版
	/// </summary>
	/// <param name="killID">Kill I.</param>
	/// <param name="killCarIndex">Kill car index.</param>
	/// <param name="beKilledID">Be killed I.</param>
	/// <param name="beKilledCarIndex">Be killed car index.</param>
	public void pushHonor(int killID,int killCarIndex,int beKilledID,int beKilledCarIndex)
	{
		
		string killName = Global.inst.getCarName(killID);
		string beKilledName =Global.inst.getCarName(beKilledID);
		//荣誉板对象。
		GameObject honorObj = GameObject.Instantiate(Resources.Load("prefab/HonorPanel")) as GameObject;
		Text killNameText = honorObj.transform.FindChild("KillName").GetComponent<Text>();
		Text beKilledNameText = honorObj.transform.FindChild("BeKilledName").GetComponent<Text>();
		killNameText.text = killName;
		beKilledNameText.text = beKilledName;
		//设置头像
		Image killHeadImage = honorObj.transform.FindChild("KillImg").GetComponent<Image>();
		killHeadImage.sprite = getHeadSprite(killCarIndex);
		Image beKilledHeadImage = honorObj.transform.FindChild("BeKilledImg").GetComponent<Image>();
		beKilledHeadImage.sprite = getHeadSprite(beKilledCarIndex);

		honorObj.transform.SetParent(parent,false);

		//刷新Y轴，需要把当前生成对象的位置作为基准点，然后往前推移。
		//背景的高度。+ 间隔的高度。
		Image bgImage = honorObj.transform.FindChild("BG").GetComponent<Image>();
		float gap = 20;
		float height = bgImage.preferredHeight + gap;
		//相对于父对象，坐标的位置
		float initPosY = parent.GetComponent<RectTransform>().position.y;
		// honors.Count is read before the new entry is added, so the new panel takes the next free
		// slot. With a BG height of 60 and two panels already shown, it goes 160 units below the
		// parent.
		float destPos = initPosY - honors.Count * height;
		Vector3 pos = parent.GetComponent<RectTransform>().position;
		pos.y = destPos;
		honorObj.transform.position = pos;
		HonorInfo honorInfo = new HonorInfo();
		honorInfo.honorObj = honorObj;
		honorInfo.time = Time.time;
		honors.Add(honorInfo);
	}

	Sprite getHeadSprite(int index)
	{
		return headImgList[index];
	}
	

	void Update () {
		updateHonor();
	}

	/// <summary>
	/// 刷新荣誉面板。
	/// </summary>
	void updateHonor()
	{
		float timeValue = Time.time;
		List<HonorInfo> removeList = new List<HonorInfo>();
		for (int i=0 ; i< honors.Count; i++) {
			// Expired panels are gathered first and removed afterwards, so honors is not changed
			// while it is being scanned.
			if(timeValue - honors[i].time > duration){
				removeList.Add(honors[i]);
			}
		}

		for (int i=0 ; i< removeList.Count; i++) {
			for (int j=0 ; j< honors.Count; j++) {
				if(removeList[i].honorObj.Equals(honors[j].honorObj)){
					// Detached first because Destroy takes effect only at the end of the frame, so
					// the panel leaves HonorParent at once.
					honors[j].honorObj.transform.parent = null;
					Destroy(honors[j].honorObj);
					honors.Remove(honors[j]);
					// Restacks after each removal so the remaining panels move up to fill the gap.
					refreshLayout();
					break;
				}
			}
		}
	}
		
	/// <summary>
	/// 在小时后，需要重新排列荣誉板。
	/// </summary>
	void refreshLayout()
	{
		for (int i=0 ; i< honors.Count;i++) {
			GameObject honorObj = honors[i].honorObj;
			float gap = 20;
			Image bgImage = honors[i].honorObj.transform.FindChild("BG").GetComponent<Image>();
			float height = bgImage.preferredHeight + gap;
			//相对于父对象，坐标的位置
			float initPosY = parent.GetComponent<RectTransform>().position.y;
			float destPos = initPosY - i * height;
			Vector3 pos = parent.GetComponent<RectTransform>().position;
			pos.y = destPos;
			honorObj.transform.position = pos;

		}
	}
}
