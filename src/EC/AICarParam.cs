/*
 * Plain data structs holding AI car tuning values: turn, straight and sprint probabilities,
 * turning view angles, chances of tracking the player or a spawn point, and a spawn index.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EC
{
    public struct AICarParam
    {
        public float carDistance;
        public float carleftProbability;    //左转                       操作AI
        public float carrightProbability;   //右转
        public float carthroughProbability; //直行
        public float carsprintProbability;  //冲刺
        public float carLeftAngle;          //左转视野角度                视野
        public float carRightAngle;         //右转视野角度
        public float carTracePlayerProbability;    //看玩家概率              跟踪概率
        public float carTraceSpawnProbability;   //看出生点概率
        public int carSpawnIndex;               //出生点索引
    }
    public struct GroupAIConfig
    {
        /// <summary>
        /// Groups parameter lists by an int key; as a struct field the dictionary stays null until
        /// assigned.
        /// </summary>
        public Dictionary<int, List<AICarParam>> paramDict;
    }
}
