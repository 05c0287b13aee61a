/*
 * A collectible coin that credits the player when it touches the object named "UFO". The credit is
 * the coin's value raised by the CoinsIncome percentage. It is added to the per-run total, the
 * overall total and the saved coins, and then the UI is refreshed. Next it spawns a score popup
 * under the ScoreCanvas object, disables its own collider, and tweens toward goldEnd_Pos before
 * destroying itself. On a slow landing on "Plane" it adds linear drag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class Gold : MonoBehaviour
{
    public int value;              //金币的数值
    private GameObject pop;   //获取得分提示预制件
    private GameObject parent;  //获得得分提示的父物体


    void Start()
    {
        // The popup prefab and the canvas parent are looked up once, in Start; a coin triggered
        // before Start runs would have both still null.
        pop = Resources.Load<GameObject>("Prefabs/PopupScore");
        parent = GameObject.FindGameObjectWithTag("ScoreCanvas");
    }

    /// <summary>
    /// 如果物体碰撞了空中的UFO，就会消失
    /// </summary>
    /// <param name="other"></param>
    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("金币碰触的物体名称：" + other.name);
        if (other.name.Equals("UFO"))
        {
            // The +0.95 combined with truncation rounds up any fraction above 0.05. For example, a
            // value of 10 with CoinsIncome 25 gives 12.5 + 0.95 = 13.45, which becomes 13; a value
            // of 10 with CoinsIncome 0 gives 10.95, which becomes 10.
            int creditedCoins = (int)(value * (1f+GameData.Instance.CoinsIncome / 100f)+0.95f);        //计算合计增加的积分
             GameController.Instance.totalGold += creditedCoins;        //实例化全局总金币
            GameData.Instance.Coins += creditedCoins;         //增加积分
            GameController.Instance.bonus += creditedCoins;         //实例化每局总金币
            //更新积分UI
            HomePageManager.Instance.playerCoins.text = GameData.Instance.Coins.ToString();
            HomePageManager.Instance.playerCoins1.text = GameData.Instance.Coins.ToString();
            //将得分提示缩小位移到最上面
            GameObject popup = Instantiate(pop, transform.position, Quaternion.identity, parent.transform);     //实例化得分提示金币物体
            // The popup shows the base value, not the bonus-adjusted creditedCoins.
            popup.transform.GetChild(0).GetComponent<Text>().text = "$" + value;   //显示每个金币所提示的数值
            // Disabling the collider stops a second trigger, and a double credit, while the coin
            // is still animating.
            GetComponent<Collider2D>().enabled = false;
            transform.DOScale(0.4f, 1);
            transform.DOMove(GameController.Instance.goldEnd_Pos.position, 0.8f).OnComplete(() =>
            {
                Destroy(transform.gameObject);
            });
            
            return;
        }


    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.collider.name.Equals("Plane"))
        {
            // Any vertical speed below 1 qualifies, including falling speeds, which are negative.
            if (GetComponent<Rigidbody2D>().velocity.y<1)
            {
                StartCoroutine(AddLinearDrag(gameObject));
            }
        }
    }

    IEnumerator AddLinearDrag(GameObject go)
    {
        Rigidbody2D rig = go.transform.GetComponent<Rigidbody2D>();
        // Drag is set before the single yield, so it takes effect in the same frame.
        rig.drag = 1;
        yield return null;
    }
}
