/*
 * Pairs a scene GameObject with a float time value and holds no behavior.
 */
using UnityEngine;
using System.Xml.Serialization;
namespace EC
{
    public struct HonorInfo
    {
        public GameObject honorObj;
        public float time;
    }
}
