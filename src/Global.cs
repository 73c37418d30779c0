using UnityEngine;
using System.Collections.Generic;
using System.Xml;

public class Global : MonoBehaviour {
	public static Global inst;
	List<string> namesList = new List<string>();
	//产生的随机的name 列表
	[HideInInspector]
	public List<string> randomNameList = new List<string>();

	void Awake()
	{
		// Persists across scene loads so names chosen at login are still there in the battle
		// scene.
		DontDestroyOnLoad(gameObject);
		inst = this;

		loadNameXML();

	}

	void loadNameXML()
	{
	
		TextAsset txt = Resources.Load("xml/name",typeof(TextAsset)) as TextAsset;
		XmlDocument xml = new XmlDocument ();
		xml.LoadXml (txt.text);
		XmlNodeList xmlNameList = xml.SelectSingleNode ("config").ChildNodes;
		foreach(XmlElement node in xmlNameList)
		{
			string name = node.GetAttribute("name");
			namesList.Add(name);
		}
	}


	void Start () {
		
	}


	/// <summary>
	/// 产生随机的昵称，如果 昵称已经使用，就取得列表的下一个。
	/// </summary>
	/// <returns>The nick name.</returns>
	public List<string> getAllCarName()
	{

		randomNameList.Clear();

		// The int upper bound is exclusive, so any name can start the list. The list is
		// filled up from the front to at least 8 names, so 8 names are needed to avoid duplicates.
		int randomBeginIndex = Random.Range(0,namesList.Count);
		for(int i=randomBeginIndex; i < namesList.Count ; i++)
		{
			randomNameList.Add(namesList[i]);
		}
		int num = randomNameList.Count;
		if(num < 8){
			for(int i=0; i < 8 - num;i++)
			{
				randomNameList.Add(namesList[i]);
			}
		}
		return randomNameList;
	}

	public string getCarName(int playerID)
	{
		//获取车的索引
		int carIndex = playerID - 10000;
		if(randomNameList.Count < carIndex+1){
			return string.Empty; 
		}
		return randomNameList[carIndex];
		

	}

	void Update () {
		
	}
}
