using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's craft. Init enables it; it follows the pointer on x and fires bullets while a
/// level is being played.
/// </summary>
public class UFOController : MonoBehaviour
{
    private float timer;
    private List<GameObject> bullets = new List<GameObject>();

    public void Init()
    {
        enabled = true;
    }

    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }

        if (GameController.Instance.currentStates != GameStates.GameStart)
        {
            return;
        }
        timer += Time.deltaTime;
        // Each FireSpeed point shortens the 0.1s interval: FireSpeed 10 fires every 0.05s.
        if (timer < 0.1f / (1f + GameData.Instance.FireSpeed / 10f))
        {
            return;
        }
        timer = 0;

        // A hidden bullet is reused; its OnEnable restarts the flight.
        foreach (GameObject bullet in bullets)
        {
            if (!bullet.activeSelf)
            {
                bullet.transform.position = transform.position;
                bullet.SetActive(true);
                return;
            }
        }
        bullets.Add(Instantiate(Resources.Load<GameObject>("Prefabs/Bullet"), transform.position, Quaternion.identity, GameObject.FindGameObjectWithTag("BallPool").transform));
    }
}
