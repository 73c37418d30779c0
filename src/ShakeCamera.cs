/*
 * Shakes the main camera by adding random x and y offsets at set intervals for a set time. Callers
 * reach the component through the static inst set in Awake and call shakeCamera to start a shake.
 * LateUpdate then runs updateShake each frame until the remaining time reaches zero.
 */
using UnityEngine;

public class ShakeCamera : MonoBehaviour
{
    public static ShakeCamera inst;
    public float xSwing = 0.3f;
    public float ySwing = 0.3f;
    public float shakeTime = 1;

    public float interval;
    private float totalTime;
    private float duration;

    private void Awake()
    {
        inst = this;
    }

    void Start ()
    {

    }

    public void shakeCamera()
    {
        totalTime = shakeTime;
        duration = 0;
    }

    void updateShake()
    {

        if (totalTime <= 0)
        {
            return;
        }
        duration += Time.deltaTime;

        // With interval 0.1 and shakeTime 1, about ten jitters happen before totalTime reaches
        // zero.
        if (duration >= interval)
        {
            if (totalTime > duration)
                totalTime -= duration;
            else
                totalTime = 0;

            duration = 0;

            Vector3 offset = Vector3.zero;

            offset.x = Random.Range(-Mathf.Abs(xSwing), Mathf.Abs(xSwing));
            offset.y = Random.Range(-Mathf.Abs(ySwing), Mathf.Abs(ySwing));
            Camera.main.transform.localPosition += offset;
        }
    }

    void LateUpdate()
    {
        updateShake();
    }
}
