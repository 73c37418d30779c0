/*
 * Runs a computer-controlled car: after each checkInterval it casts 2D rays in four directions for
 * death zones, obstacles and other cars. It takes the parameter set for the first hit from
 * groupAiConfig, or a fallback set if nothing is hit, and rolls it once to turn left or right,
 * keep straight, sprint, chase the player's car or go to a spawn point. Update resets the head
 * direction once rotHeadDuration has passed since the last turn.
 */
using UnityEngine;
using EC;
using System.Collections.Generic;
using DG.Tweening;
public class EnemyCar : Car
{

    private float lastRotHeadTime = 0.0f;
    /// <summary>
    /// Looked up afresh on every read, so it is null whenever GameMgr has no main car, and the
    /// chase branch then skips the move.
    /// </summary>
    private PlayerCar playerCar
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
    public GroupAIConfig groupAiConfig;
    public float checkInterval = 1.0f;
    private float totalTime = 0.0f;
    /// <summary>
    /// Used both as the length of the turn and head rotation and as the delay before the head is
    /// reset.
    /// </summary>
    private float rotHeadDuration = 0.5f;

    protected override void Awake()
    {
        base.Awake();
    }
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        playerType = PlayerType.enEnemy;
    }

    // Update is called once per frame
    protected override void Update()
    {
        
        base.Update();
        handleAI();
        // Once the delay has passed, this calls resetHeadDir on every frame until the next turn,
        // not just once.
        if (Time.time - lastRotHeadTime > rotHeadDuration)
        {
            resetHeadDir();
        }
    }

    private void handleAI()
    {
        // The frame that reaches checkInterval still returns, so the decision runs on the
        // following frame; with checkInterval 1 at 60 fps that is about every 61 frames.
        if (totalTime < checkInterval)
        {
            totalTime += Time.deltaTime;
            return;
        }
       
        totalTime = 0.0f;
        bool isInDis = false;
        Dictionary<int, List<AICarParam>> dict = groupAiConfig.paramDict;
        // Directions 0 to 3 are tried in order. In each direction the death zone, obstacle and car
        // checks use entries 0, 1 and 2 of dict[i+1], and the first hit ends the scan. Keys 1 to 5
        // must exist.
        for(int i = 0; i <4; ++i)
        {
            if(isDieAreaInDistance(i,dict[i+1][0]))
            {               
                handleAIImp(dict[i + 1][0]);
                isInDis = true;
                break;               
            }
            else if(isBounceInDistance(i,dict[i+1][1]))
            {               
                handleAIImp(dict[i + 1][1]);
                isInDis = true;
                break;                
            }
            else if(isOtherCarInDistance(i, dict[i+1][2]))
            {               
                handleAIImp(dict[i + 1][2]);
                isInDis = true;
                break;                
            }
        }
        if(!isInDis)
        {
            handleAIImp(dict[5][0]);         
        }
    }

    private void handleAIImp(AICarParam aiConfig)
    {
        // The int overload excludes the maximum, so this yields 1..100. The probabilities stack as
        // bands: left 20 and right 20 give left 1..20 and right 21..40.
        int random = Random.Range(1, 101);
        // Each later branch starts where the previous band ended, and rolls beyond the sum of all
        // five probabilities go to the spawn-point branch; e.g. bands 20, 20, 20, 10, 10 leave 81
        // to 100 for it.
        if (random >= 1 && random <= aiConfig.carleftProbability)
        {            
            rotateCar(aiConfig.carLeftAngle,rotHeadDuration);
            autoRotateHead(2, rotHeadDuration);
            lastRotHeadTime = Time.time;
        }
        else if (random > aiConfig.carleftProbability && random <= aiConfig.carleftProbability + aiConfig.carrightProbability)
        {
            rotateCar(-aiConfig.carRightAngle,rotHeadDuration);
            autoRotateHead(1, rotHeadDuration);
            lastRotHeadTime = Time.time;
        }
        else if (random > aiConfig.carleftProbability + aiConfig.carrightProbability && random <= aiConfig.carleftProbability + aiConfig.carrightProbability + aiConfig.carthroughProbability)
        {
            //直行 不做处理            
        }
        else if (random > aiConfig.carleftProbability + aiConfig.carrightProbability + aiConfig.carthroughProbability && random <= aiConfig.carleftProbability + aiConfig.carrightProbability + aiConfig.carthroughProbability + aiConfig.carsprintProbability)
        {
            sprint();
        }
        else if (random > aiConfig.carleftProbability + aiConfig.carrightProbability + aiConfig.carthroughProbability + aiConfig.carsprintProbability && random <= aiConfig.carleftProbability + aiConfig.carrightProbability + aiConfig.carthroughProbability + aiConfig.carsprintProbability + aiConfig.carTracePlayerProbability)
        {
            if (playerCar != null)
            {
                moveTo(playerCar.gameObject);
            }        
        }
        else
        {            
            int spawnIndex = aiConfig.carSpawnIndex;
            // The spawn point is found by scene name on every roll; if no object has that name,
            // the car does nothing this round.
            GameObject spawnObj = GameObject.Find("spawnEnemyPoint" + spawnIndex);
            if (spawnObj != null)
            { 
              moveTo(spawnObj);
            }
        }
    }

    /// <summary>
    /// Returns the car's up vector rotated about Z by 0, 90, 180 or 270 degrees for forward 0, 1, 2
    /// and any other value respectively.
    /// </summary>
    private Vector3 getDir(int forward)
    {
        Vector3 dir = transform.up;
        if (forward == 0)
        { 
            dir = transform.up;
        }
        else if (forward == 1)
        {
            Quaternion rotationZ = Quaternion.Euler(new Vector3(0, 0, 90));
            dir = rotationZ * transform.up;
        }
        else if (forward == 2)
        {
            Quaternion rotationZ = Quaternion.Euler(new Vector3(0, 0, 180));
            dir = rotationZ * transform.up;
        }
        else
        {
            Quaternion rotationZ = Quaternion.Euler(new Vector3(0, 0, 270));
            dir = rotationZ * transform.up;
        }
        return dir;
    }

    private bool isDieAreaInDistance(int forward,AICarParam aiConfig)
    {
        Vector2 dir = getDir(forward);
        // Only colliders on DieLayer count; the RaycastHit2D converts to true when it struck a
        // collider within carDistance.
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, aiConfig.carDistance, 1 << LayerMask.NameToLayer("DieLayer"));
        return hit;
    }

    private bool isBounceInDistance(int forward, AICarParam aiConfig)
    {
        Vector2 dir = getDir(forward);
        RaycastHit2D hit = Physics2D.Raycast(transform.position, dir, aiConfig.carDistance, 1 << LayerMask.NameToLayer("Obstacle"));
        return hit;      
    }

    private bool isOtherCarInDistance(int forward, AICarParam aiConfig)
    {
        Vector2 dir = getDir(forward);
        // If every hit belongs to this car, or there is no hit, Find returns a default
        // RaycastHit2D whose transform is null.
        RaycastHit2D hit = System.Array.Find(Physics2D.RaycastAll(transform.position, dir, aiConfig.carDistance, 1 << LayerMask.NameToLayer("CarLayer")), h => !h.transform.Equals(transform));
        // The nearest hit that is not this car's own collider decides.
        if (hit.transform != null)
        {
            return true;
        }
        return false;       
    }

    // Called for physics framerate.
    protected override  void FixedUpdate()
    {       
        base.FixedUpdate();
    }
    protected override void OnCollisionEnter2D(Collision2D collision)
    {
        base.OnCollisionEnter2D(collision);
    }
    protected override void OnCollisionExit2D(Collision2D collision)
    {
        base.OnCollisionExit2D(collision);
    }

    
}
