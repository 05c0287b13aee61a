/*
 * Moves a bullet straight up at 10 units per second and deactivates it after one second; Ball
 * reads its firePower on a hit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float firePower;
    Rigidbody2D rig2D;
    float initSpeed = 10f;
    float flyTime = 1f;
    void Start()
    {
        rig2D = GetComponent<Rigidbody2D>();
        rig2D.velocity = new Vector2(0, initSpeed);
        // Set once, in Start; for example, a FirePower of 5 gives 1.5.
        firePower = 1f + (GameData.Instance.FirePower / 10f);
    }

    /// <summary>
    /// Runs on every reactivation, restarting the speed and the one-second timer.
    /// </summary>
    private void OnEnable()
    {
        GetComponent<Rigidbody2D>().velocity = new Vector2(0, initSpeed);
        StartCoroutine(HideSelf());
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
    }

    IEnumerator HideSelf()
    {
        yield return new WaitForSeconds(flyTime);
        this.transform.gameObject.SetActive(false);
    }
}
