/*
 * Runs the in-game HUD: it wires the sprint and turn buttons to the main car and repeats turns
 * while a button or arrow key is held. Each frame it also refreshes the time text, the sprint
 * cooldown shade, the halo countdown image and the kill ranking. ScoreRank orders scores from
 * highest to lowest for that ranking. Start must load the countdown sprites and look up every UI
 * child before Update runs, since Update reads them without checks. Input handlers and updateRot
 * share the held-button flags and the turn timers.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public struct ScoreRank : System.IComparable<ScoreRank>
{
    public int playerID;
    public int score;
    /// <summary>
    /// A higher score compares as smaller, so a default ascending sort puts the highest score
    /// first; equal scores return 0 and keep no guaranteed order.
    /// </summary>
    public int CompareTo(ScoreRank obj)
    {
        if (score > obj.score)
        {
            return -1;
        }
        else if (score < obj.score)
        {
            return 1;
        }
        return 0;
    }   
}

public class GameController : MonoBehaviour
{   
    private Text timeText;
    /// <summary>
    /// Seconds between repeated turn steps while a turn input is held.
    /// </summary>
    public float timeInterval = 0.05f;
    public float leftAngle = 5f;

    public float rightAngle = 5f;

    private float leftTotalTime = 0f;

    private float rightTotalTime = 0f;

    private Button sprintBtn;
    private bool lastHasDown = false;
    private Button leftBtn;
    private Button rightBtn;
    private Image sprintCDImg;
    private Image haloCountDownImg;
    private Text[] rankText = new Text[5];
    private Text[] nameText = new Text[8];
    private Text[] killNumText = new Text[8];
    private Sprite[] imgRes = new Sprite[4];
    private bool isLeftBtnDown = false;
    private bool isRightBtnDown = false;
    private Animator leftBtnAni;
    private Animator rightBtnAni;

    /// <summary>
    /// Fetched from GameMgr on every read; when there is no main car it is null, and the handlers
    /// and updates below that steer it return early.
    /// </summary>
    private Car mainCar
    {
        get
        {
            if (GameMgr.inst.mainCar == null)
            {
                return null;
            }
            return GameMgr.inst.mainCar.GetComponent<PlayerCar>();
        }
    }
    void Awake()
    {      
       
    }
	// Use this for initialization
	void Start () {
        loadImg();
        initControl();
	}

    private void initControl()
    {
        timeText = GameObject.Find("CountDownText").GetComponent<Text>();

        sprintBtn = transform.FindChild("sprintBtn").GetComponent<Button>();
        leftBtn = transform.FindChild("leftBtn").GetComponent<Button>();
        rightBtn = transform.FindChild("rightBtn").GetComponent<Button>();
        // Turning is driven by press, release, enter and exit events. Enter and exit only set the
        // held flags and play the glow animations, while press also makes one turn right away.
        EventTriggerListener.Get(sprintBtn.gameObject).onDown = this.onSprintClick;
        EventTriggerListener.Get(leftBtn.gameObject).onDown = this.onMoveLeftBtnDown;
        EventTriggerListener.Get(leftBtn.gameObject).onUp = this.onMoveLeftBtnUp;
        EventTriggerListener.Get(rightBtn.gameObject).onDown = this.onMoveRightBtnDown;
        EventTriggerListener.Get(rightBtn.gameObject).onUp = this.onMoveRightBtnUp;
        EventTriggerListener.Get(leftBtn.gameObject).onEnter = onMoveLeftBtnEnter;
        EventTriggerListener.Get(leftBtn.gameObject).onExit = onMoveLeftBtnExit;
        EventTriggerListener.Get(rightBtn.gameObject).onEnter = onMoveRightBtnEnter;
        EventTriggerListener.Get(rightBtn.gameObject).onExit = onMoveRightBtnExit;
        sprintCDImg = transform.FindChild("shade").GetComponent<Image>();
        sprintCDImg.fillAmount = 0;
        haloCountDownImg = transform.FindChild("numImg").GetComponent<Image>();
        haloCountDownImg.gameObject.SetActive(false);
        leftBtnAni = transform.FindChild("btn_fx_dianji_left").GetComponent<Animator>();
        rightBtnAni = transform.FindChild("btn_fx_dianji_right").GetComponent<Animator>();       
        // Rank labels rank0 to rank4 cover rows 3 to 7 of the ranking; names and kill counts cover
        // all 8 rows.
        for(int i = 0; i < 5;++i)
        {
            rankText[i] = transform.FindChild("countImg/rankParent/rank" + i).GetComponent<Text>();
        }
        for(int i = 0; i < 8; ++i)
        {
            nameText[i] = transform.FindChild("countImg/nameParent/name" + i).GetComponent<Text>();
            killNumText[i] = transform.FindChild("countImg/killParent/killNum" + i).GetComponent<Text>();
        }
    }

    public void onMoveLeftBtnEnter(GameObject go)
    {
        isLeftBtnDown = true;
        // Cancels a pending animation switch from the previous enter or exit, so it cannot hide or
        // restart the glow after this one.
        StopAllCoroutines();
        leftBtnAni.gameObject.SetActive(true);
        rightBtnAni.gameObject.SetActive(false);
        leftBtnAni.Play("fx_dianjidh1");
        // Plays the press-in clip, then after 0.3 seconds switches to fx_dianjidh2 through
        // delayPlayStayAni.
        StartCoroutine(delayPlayStayAni(leftBtnAni, 0.3f));        
    }

    public void onMoveLeftBtnExit(GameObject go)
    {
         isLeftBtnDown = false;
         StopAllCoroutines();
         rightBtnAni.gameObject.SetActive(false);
         // Plays the release clip and deactivates the glow 0.3 seconds later; isLeftBtnDown is
         // cleared without resetting the car's head.
         leftBtnAni.Play("fx_dianjidh3");
         StartCoroutine(delayHideAni(leftBtnAni, 0.3f));
    }

    public void onMoveRightBtnEnter(GameObject go)
    {
        isRightBtnDown = true;
        StopAllCoroutines();
        leftBtnAni.gameObject.SetActive(false);
        rightBtnAni.gameObject.SetActive(true);
        rightBtnAni.Play("fx_dianjidh1");
        StartCoroutine(delayPlayStayAni(rightBtnAni, 0.3f));          
    }

    public void onMoveRightBtnExit(GameObject go)
    {
        isRightBtnDown = false;
        StopAllCoroutines();
        leftBtnAni.gameObject.SetActive(false);
        rightBtnAni.Play("fx_dianjidh3");
        StartCoroutine(delayHideAni(rightBtnAni, 0.3f));   
    }

    private void loadImg()
    {
        // Loads text_jishi_01 to 03 into indexes 0 to 2, so a countdown value n maps to index n -
        // 1, and the go sprite into index 3.
        for (int i = 0; i < 3; ++i)
        {
            string imgName = "UI/CountDown/text_jishi_0" + (i + 1);
            Sprite sp = Resources.Load<Sprite>(imgName);
            imgRes[i] = sp;
        }
        imgRes[3] = Resources.Load<Sprite>("UI/CountDown/text_jishi_go");
    }

    private void onMoveLeftBtnDown(GameObject go)
    {
        if (mainCar == null)
        {         
            return;
        }
        // Turns once immediately on press; updateRot repeats the turn while isLeftBtnDown stays
        // set. Left uses +leftAngle with head direction 2.
        mainCar.autoRotateCar(leftAngle);
        mainCar.autoRotateHead(2, 0.5f);
        isLeftBtnDown = true;
    }
    private void onMoveLeftBtnUp(GameObject go)
    {      
        if (mainCar == null)
        {            
            return;
        }
        isLeftBtnDown = false;       
        mainCar.resetHeadDir();
    }

    private void onMoveRightBtnDown(GameObject go)
    {
        if (mainCar == null)
        {          
            return;
        }        
        mainCar.autoRotateCar(-rightAngle);
        mainCar.autoRotateHead(1, 0.5f);
        isRightBtnDown = true;
    }

    private IEnumerator delayPlayStayAni(Animator ani,float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        ani.Play("fx_dianjidh2");    
    }
    private IEnumerator delayHideAni(Animator ani, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        ani.gameObject.SetActive(false);
    }

    private void onMoveRightBtnUp(GameObject go)
    {       
        if (mainCar == null)
        {          
            return;
        }
        isRightBtnDown = false;
        mainCar.resetHeadDir();
    }

    public void onSprintClick(GameObject go)
    {
        if (mainCar == null)
        {           
            return;
        }       
        // sprint reports whether it started; the shade is filled and the sound played only then,
        // so presses during cooldown change nothing here.
        bool isSuccessed = mainCar.sprint();
        if (isSuccessed)
        {
            sprintCDImg.fillAmount = 1;
            PlaySound.playNormalSound(SoundName.SprintSound);
        }
    }
    // Update is called once per frame
    void Update()
    {       
        updateRot();
        updateTime();       
        updateSprintCD();
        updateHaloCountDown();
        showRank();
        checkBtnVisible();
    }

    private void checkBtnVisible()
    {
        // Acts only after game over; it then checks every frame and calls SetActive only while the
        // object is still active.
        if(!GameMgr.inst.isGameOver)
        {
            return;
        }
        GameObject moveJoystickObj = GameObject.Find("MoveJoystick");
        if(moveJoystickObj != null && moveJoystickObj.activeSelf)
        {
            moveJoystickObj.SetActive(false);
        }
        GameObject sprintObj = transform.FindChild("sprintBtn").gameObject;
        if(sprintObj != null && sprintObj.activeSelf)
        {
            sprintObj.SetActive(false);
        }
    }

    private void updateRot()
    {
        if (mainCar == null)
        {         
            return;
        }
        if (isLeftBtnDown)
        {                       
            leftTotalTime += Time.deltaTime;
            // The timer resets to 0 rather than subtracting the interval, so any excess is
            // dropped: with timeInterval 0.05 and 0.02 s frames, the sum passes 0.05 on the third
            // frame, so the car turns every third frame.
            if (leftTotalTime > timeInterval)
            {
                leftTotalTime = 0f;
                mainCar.autoRotateCar(leftAngle);
                mainCar.autoRotateHead(2, 0.5f);
            }         
        }
        if (isRightBtnDown)
        {            
            rightTotalTime += Time.deltaTime;
            if (rightTotalTime > timeInterval)
            {
                rightTotalTime = 0f;
                mainCar.autoRotateCar(-rightAngle);
                mainCar.autoRotateHead(1, 0.5f);
            }           
        }
        bool isDown = false;
        //place for editor
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            lastHasDown = true;
            isDown = true;
            leftTotalTime += Time.deltaTime;
            if (leftTotalTime > timeInterval)
            {
                leftTotalTime = 0f;
                mainCar.autoRotateCar(leftAngle);
                mainCar.autoRotateHead(2, 0.5f);
            }
        }
        if (Input.GetKey(KeyCode.RightArrow))
        {
            lastHasDown = true;
            isDown = true;
            rightTotalTime += Time.deltaTime;
            if (rightTotalTime > timeInterval)
            {
                rightTotalTime = 0f;
                mainCar.autoRotateCar(-rightAngle);
                mainCar.autoRotateHead(1, 0.5f);
            }
        }
        // lastHasDown makes resetHeadDir fire once, on the first frame with neither arrow held.
        if (!isDown)
        {
            if (lastHasDown)
            {
                lastHasDown = false;
                mainCar.resetHeadDir();
            }
        }
        // Holding Up tries to sprint every frame; only a successful attempt fills the shade.
        if (Input.GetKey(KeyCode.UpArrow))
        {
            bool isSuccessed = mainCar.sprint();
            if (isSuccessed)
            {
                sprintCDImg.fillAmount = 1;
                PlaySound.playNormalSound(SoundName.SprintSound);
            }
        }
       

    }

    //更新秒数
    private void updateTime()
    {
        int totalTime = GameMgr.inst.duration;             
        string timeStr = getTimeFormat(totalTime);
        timeText.text = timeStr;
    }

    private string getTimeFormat(int time)
    {
        // E.g. 125 seconds gives 2 and 5, shown as 2：05 with the full-width colon and a
        // zero-padded second.
        int minute = time / 60;
        int second = time % 60;
        string  str = minute.ToString() + "：" + second.ToString();
        if (second < 10)
        {
            str = minute.ToString() + "：0" + second.ToString();
        }
        return str;
    }

    private void updateSprintCD()
    {
        if (mainCar == null)
        {
            return;
        }
        // Drains the shade from 1 to 0 over sprintCD seconds: with sprintCD 5 and 0.02 s frames it
        // drops 0.004 per frame, 250 frames in all. The last step clamps to 0 instead of going
        // negative.
        float decval = Time.deltaTime / mainCar.sprintCD;
        if (sprintCDImg.fillAmount <= decval)
        {
            sprintCDImg.fillAmount = 0;
        }
        else
        {
            sprintCDImg.fillAmount -= decval;
        }
    }

    private void updateHaloCountDown()
    {
        if (mainCar == null)
        {
            return;
        }

        PlayerCar pCar = mainCar.GetComponent<PlayerCar>();
        if (pCar == null)
        {
            return;
        }
        // The go image takes priority over the numeric countdown.
        if (pCar.isShowGO)
        {
            if (!haloCountDownImg.IsActive())
            {
                haloCountDownImg.gameObject.SetActive(true);
            }
            Sprite sp = imgRes[3];
            setImgSize(sp);
            haloCountDownImg.sprite = sp;
            return;
        }
        // Shows a digit once the halo has countDownTime seconds or fewer left; e.g. haloDuration 2
        // selects imgRes[1], text_jishi_02. imgRes holds four sprites, so this relies on
        // haloDuration being between 1 and 4.
        if (pCar.haloDuration != 0 && pCar.haloDuration <= GameMgr.inst.countDownTime)
        {
            if (!haloCountDownImg.IsActive())
            {
                haloCountDownImg.gameObject.SetActive(true);
            }
            int index = pCar.haloDuration - 1;
            Sprite sp = imgRes[index];
            setImgSize(sp);
            haloCountDownImg.sprite = sp;
        }
        else
        {
            if (haloCountDownImg.IsActive())
            {
                haloCountDownImg.gameObject.SetActive(false);
            }
        }
       
    }

    /// <summary>
    /// Resizes the image to the sprite's own pixel size so each digit and the go text are drawn
    /// unstretched; sizeDelta is written only when it differs.
    /// </summary>
    private void setImgSize(Sprite s)
    {
        float width = s.rect.width;
        float height = s.rect.height;
        Vector2 size = new Vector2(width, height);
        RectTransform rt = haloCountDownImg.GetComponent<RectTransform>();
        if (rt.sizeDelta != size)
        {
            rt.sizeDelta = size;
        }
    }

    private void showRank()
    {
        if (GameMgr.inst == null)
        {
            return;
        }
        if (Global.inst == null)
        {
            return;
        }
        // Reads the first 8 entries, so the ranking list must hold at least 8. The row whose
        // playerID matches playerSeedID belongs to this player and turns green.
        List<ScoreRank> list = GameMgr.inst.playerScoreRank;
        for (int i = 0; i < 8; ++i)
        {
            bool isOwner = false;
            if (list[i].playerID == GameMgr.inst.playerSeedID)
            {
                isOwner = true;
            }
            Color c = new Color(1, 1, 1);
            if (isOwner)
            {
                c = Color.green;
            }
            nameText[i].text = Global.inst.getCarName(list[i].playerID);
            nameText[i].color = c;          
            killNumText[i].text = list[i].score.ToString();
            killNumText[i].color = c;
            if (i > 2)//解决UI编辑问题，前三名在场景编辑器中编辑
            {
                if(isOwner)
                {
                    // Row i uses rank label i - 3, so rows 3 to 7 map to labels 0 to 4; e.g. row 5
                    // colours rankText[2].
                    rankText[i - 3].color = c;
                }
                else
                {
                    rankText[i - 3].color = new Color(1, 1, 1);
                }                
            }
        }
       
    }
}
