/*
 * Keeps a queue of task IDs in PlayerPrefs under "LocalTask" as a colon-separated string.
 * GetTaskArray loads that string into taskList, and SendIntegralWallReward posts one task to the
 * server as a form. The callback always treats taskList[0] as the task that was just sent. On
 * "succeed" it removes that task from both the stored string and the list, then sends the next
 * one, repeating until the list is empty. On "failed" it only logs, and any other reply leaves the
 * queue unchanged.
 */
using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections.Generic;


public class IntegralWallMgr : MonoBehaviour
{
    const string TaskUrl = "http://203.0.113.10/task/completeTheTask";
    const string gameId = "YOUR_WALL_GAME_ID";
    //测试用的设备号
    const string deviceInfoAndroid_Test = "860000000000001"; //Android
    const string deviceInfoIos_Test = "11020000000000"; //IOS

    public List<string> taskList=new List<string>();


    /// <summary>
    /// Created on first request as a new GameObject if none exists.
    /// </summary>
    private static IntegralWallMgr _Instance = null;
    //单例
    public static IntegralWallMgr GetInstance()
    {
        if (_Instance == null)
        {

            _Instance = new GameObject("_IntegralWallMgr").AddComponent<IntegralWallMgr>();
        }
        return _Instance;
    }

    private void Awake()
    {
    }


    //联网交互 我的设备与服务端交互获取积分墙任务信息
    public void SendIntegralWallReward(string task)
    {
        //向后台发送请求
        WWWForm form = new WWWForm();
        form.AddField("gameId", gameId);
        // The device is identified by Unity's deviceUniqueIdentifier.
        form.AddField("deviceInfo", SystemInfo.deviceUniqueIdentifier);
        form.AddField("taskId", task);
        Debug.Log("向积分墙发送的信息：" + task);
        //发送请求，获取积分墙任务
        C_UnityWebRequest.Instance.Post(TaskUrl, form, CallBackComplete);
    }
    //回调
    void CallBackComplete(UnityEngine.Networking.UnityWebRequest obj)
    {
        Debug.Log("接收到服务器返回的值：" + obj.downloadHandler.text);
        if (obj.downloadHandler.text == "succeed")
        {
            string localTask = PlayerPrefs.GetString("LocalTask");
            // Three cases decide how the task is removed. With "a:b:c" and task "a", the character
            // after it is ':', so "a:" is removed. With "b:c" and task "c", 2 + 1 equals the
            // length 3, so ":c" is removed. A lone "a" contains no colon and becomes "". Replace
            // removes every match, not just the one at taskIndex.
            int taskIndex = localTask.IndexOf(taskList[0]);
            if (!localTask.Contains(":")&&!string.IsNullOrEmpty(localTask))
            {
                localTask=localTask.Replace(taskList[0],string.Empty);
            }
            else if (taskIndex + taskList[0].Length < localTask.Length && localTask.Substring(taskIndex + taskList[0].Length, 1) == ":")
            {
                localTask = localTask.Replace(taskList[0] + ":", string.Empty);

            }
            else
            {
                localTask = localTask.Replace(":" + taskList[0], string.Empty);
            }
            PlayerPrefs.SetString("LocalTask", localTask);
            taskList.Remove(taskList[0]);
            if (taskList.Count != 0)
            {
                // Each success triggers the next POST from within the callback, so the queue
                // drains one request at a time.
                SendIntegralWallReward(taskList[0]);
            }
            else if(taskList.Count == 0) {

                PlayerPrefs.SetString("LocalTask", null);
            }



        }
        else if (obj.downloadHandler.text == "failed")
        {
            Debug.Log("用户不存在 不会给积分墙加奖励");
        }

    }

    #region 存储任务与得到接收任务
    public void GetTaskArray()
    {
        if (!string.IsNullOrEmpty(PlayerPrefs.GetString("LocalTask")))
        {
            string taskArry = PlayerPrefs.GetString("LocalTask");
            // An empty segment between colons becomes an empty task ID in the list.
            string[] temps = taskArry.Split(':');
            for (int i = 0; i < temps.Length; i++)
            {
                taskList.Add(temps[i]);
            }
        }
        else
        {
            Debug.Log("没有积分墙任务等待发送");
        }       

    }
    public void TaskStoredLocally(string task)
    {
        // The choice between overwriting and appending depends on taskList.Count rather than on
        // the saved string, so with an empty list any stored tasks are replaced. The task is not
        // added to taskList.
        if (taskList.Count == 0)
        {
            PlayerPrefs.SetString("LocalTask",task);
        }
        else
        {
            PlayerPrefs.SetString("LocalTask",PlayerPrefs.GetString("LocalTask") + ":" + task);
        }
    }
    #endregion
}
