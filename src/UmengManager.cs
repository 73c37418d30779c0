/*
 * Keeps this object across scene loads and passes application pause, resume and quit events to the
 * matching Umeng analytics calls.
 */
using UnityEngine;

public class UmengManager : MonoBehaviour
{

    // Use this for initialization
    void Awake()
    {
        DontDestroyOnLoad(transform.gameObject);
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            Umeng.Analytics.onPause();
        }
        else
        {
            Umeng.Analytics.onResume();
        }


    }

    void OnApplicationQuit()
    {
        Umeng.Analytics.onKillProcess();
    }
}
