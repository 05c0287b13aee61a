using UnityEngine;

/// <summary>
/// The floor. SplitBalls sets currentShakeAmount and isShake to shake it for a few frames.
/// </summary>
public class Plane : MonoBehaviour
{
    public static Plane Instance;
    public float currentShakeAmount;
    public bool isShake;
    private Vector3 originPos;

    void Awake()
    {
        Instance = this;
        originPos = transform.position;
    }

    void Update()
    {
        if (!isShake)
        {
            return;
        }
        if (currentShakeAmount > 0)
        {
            // The offset shrinks with the amount, which drops by a fixed step each frame.
            float range = currentShakeAmount * 0.02f;
            transform.position = originPos + new Vector3(Random.Range(-range, range), Random.Range(-range, range), 0);
            currentShakeAmount -= 0.25f;
        }
        else
        {
            // Puts the floor back exactly where it started.
            transform.position = originPos;
            isShake = false;
        }
    }
}
