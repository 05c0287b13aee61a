using UnityEngine;
using UnityEngine.Networking;
using System;
using System.Collections;
using System.Collections.Generic;




public class C_UnityWebRequest : MonoBehaviour
{

    private static C_UnityWebRequest instance;

    public static C_UnityWebRequest Instance
    {
        get
        {
            // Created lazily if no instance exists in the scene; Awake also assigns it, so a scene
            // object takes over.
            if (instance == null)
            {
                GameObject go = new GameObject("C_UnityWebRequest");

                instance = go.AddComponent<C_UnityWebRequest>();
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }
    /// <summary>
    /// Get请求
    /// </summary>
    /// <param name="url">请求地址</param>
    /// <param name="actionResult">回调</param>
    public void Get(string url, Action<UnityWebRequest> actionResult)
    {
        StartCoroutine(_Get(url, actionResult));
    }

    /// <summary>
    /// 下载文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="downloadFilePathAndName"></param>
    /// <param name="actionResult"></param>
    public void DownloadFile(string url, string downloadFilePathAndName, Action<UnityWebRequest> actionResult)
    {
        StartCoroutine(_DownloadFile(url, downloadFilePathAndName, actionResult));
    }
    /// <summary>
    /// 获取纹理
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    public void GetTexture(string url, Action<Texture2D> actionResult)
    {

        StartCoroutine(_GetTexture(url, actionResult));
    }

    /// <summary>
    /// 获取AssetBundle数据
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    public void GetAssetBundle(string url, Action<AssetBundle> actionResult)
    {
        StartCoroutine(_GetAssetBundle(url, actionResult));
    }

    /// <summary>
    /// 获取音频流
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    /// <param name="audioType"></param>
    public void GetAudioClip(string url, Action<AudioClip> actionResult, AudioType audioType = AudioType.WAV)
    {
        StartCoroutine(_GetAudioClip(url, actionResult, audioType));
    }

    /// <summary>
    /// Post
    /// </summary>
    /// <param name="serverURL"></param>
    /// <param name="lstformData"></param>
    /// <param name="actionResult"></param>
    public void Post(string serverURL, List<IMultipartFormSection> lstformData, Action<UnityWebRequest> actionResult)
    {
        StartCoroutine(_Post(serverURL, lstformData, actionResult));
    }
    /// <summary>
    /// 提交string数据
    /// </summary>
    /// <param name="serverURL"></param>
    /// <param name="strData"></param>
    /// <param name="actionResult"></param>
    public void Post(string serverURL, string strData, Action<UnityWebRequest> actionResult)
    {
        StartCoroutine(_Post(serverURL, strData, actionResult));
    }
    /// <summary>
    /// 提交表单
    /// </summary>
    /// <param name="serverURL"></param>
    /// <param name="form"></param>
    /// <param name="actionResult"></param>
    public void Post(string serverURL, WWWForm form, Action<UnityWebRequest> actionResult)
    {
        StartCoroutine(_Post(serverURL, form, actionResult));

    }
    /// <summary>
    /// 通过Put请求上传
    /// </summary>
    /// <param name="url"></param>
    /// <param name="contentBytes"></param>
    /// <param name="actionResult"></param>
    public void UploadByPut(string url, byte[] contentBytes, Action<bool> actionResult)
    {
        // Passes an empty content type, overriding the octet-stream default.
        StartCoroutine(_UploadByPut(url, contentBytes, actionResult, string.Empty));
    }
    /// <summary>
    /// Get请求
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    IEnumerator _Get(string url, Action<UnityWebRequest> actionResult)
    {
        //这个支持URL自动转码，也可以直接传url，直接WWW编码
        using (UnityWebRequest uwr = UnityWebRequest.Get(url))
        {
            // The using block disposes the request after the callback returns, so callers must not
            // keep it for later use.
            yield return uwr.Send();//发送请求

            if (actionResult != null)
                actionResult(uwr);//返回请求结果
        }
    }
    /// <summary>
    /// 下载文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="downloadFilePathAndName"></param>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    IEnumerator _DownloadFile(string url, string downloadFilePathAndName, Action<UnityWebRequest> actionResult)
    {
        UnityWebRequest uwr = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET);
        uwr.downloadHandler = new DownloadHandlerFile(downloadFilePathAndName);

        yield return uwr.Send();//发送请求
        
        if (actionResult != null)
            actionResult(uwr);//返回请求结果
    }
    /// <summary>
    /// 获取纹理
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    IEnumerator _GetTexture(string url, Action<Texture2D> actionResult)
    {
        UnityWebRequest uwr = new UnityWebRequest(url);

        var downloadTexture = new DownloadHandlerTexture(true);

        uwr.downloadHandler = downloadTexture;

        yield return uwr.Send();//发送请求

        //返回请求结果
        Texture2D t = null;
        // Callers get null on network or HTTP error instead of the request.
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            t = downloadTexture.texture;
        }

        if (actionResult != null)
            actionResult(t);

        uwr.Dispose();

    }
    /// <summary>
    /// 获取AssetBundle
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    IEnumerator _GetAssetBundle(string url, Action<AssetBundle> actionResult)
    {
        //2018版本Unity使用下面的方式
        UnityWebRequest www = new UnityWebRequest(url);
        // A CRC of 0 skips the check, since no expected value is known here.
        DownloadHandlerAssetBundle handler = new DownloadHandlerAssetBundle(www.url, 0);
        www.downloadHandler = handler;

        yield return www.Send();

        AssetBundle bundle = null;

        // A null bundle means the request failed; the callback cannot tell why.
        if (!www.isNetworkError && !www.isHttpError)
        {
            bundle = handler.assetBundle;
        }

        if (actionResult != null)
            actionResult(bundle);

        www.Dispose();

    }

    /// <summary>
    /// 获取音频
    /// </summary>
    /// <param name="url"></param>
    /// <param name="actionResult"></param>
    /// <param name="audioType"></param>
    /// <returns></returns>
    IEnumerator _GetAudioClip(string url, Action<AudioClip> actionResult, AudioType audioType)
    {
        UnityWebRequest uwr = new UnityWebRequest(url);

        var downloadAudioClip = new DownloadHandlerAudioClip(url, audioType);

        uwr.downloadHandler = downloadAudioClip;

        yield return uwr.Send();//发送请求

        //返回请求结果
        AudioClip clip = null;
        // Callers get null on network or HTTP error, as with textures.
        if (!uwr.isNetworkError && !uwr.isHttpError)
        {
            clip = downloadAudioClip.audioClip;
        }

        if (actionResult != null)
            actionResult(clip);

        uwr.Dispose();
    }

    /// <summary>
    /// Post请求
    /// </summary>
    /// <param name="serverURL"></param>
    /// <param name="lstformData"></param>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    IEnumerator _Post(string serverURL, List<IMultipartFormSection> lstformData, Action<UnityWebRequest> actionResult)
    {
        //方式二
        UnityWebRequest uwr = UnityWebRequest.Post(serverURL, lstformData);

        yield return uwr.Send();//发送请求
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            Debug.Log("_Post complete!");
        }

        if (actionResult != null)
            actionResult(uwr);//返回请求结果
    }
    /// <summary>
    /// Post表单
    /// </summary>
    /// <param name="serverURL"></param>
    /// <param name="form"></param>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    IEnumerator _Post(string serverURL, WWWForm form, Action<UnityWebRequest> actionResult)
    {

        // These Post requests are never disposed; the callback receives the live request.
        UnityWebRequest uwr = UnityWebRequest.Post(serverURL, form);//方式一

        yield return uwr.Send();//发送请求
        if (uwr.isNetworkError || uwr.isHttpError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            Debug.Log("_Post complete!");
        }

        if (actionResult != null)
            actionResult(uwr);//返回请求结果

    }

    /// <summary>
    /// Post表单
    /// </summary>
    /// <param name="serverURL"></param>
    /// <param name="data"></param>
    /// <param name="actionResult"></param>
    /// <returns></returns>
    IEnumerator _Post(string serverURL, string data, Action<UnityWebRequest> actionResult)
    {
        // The string overload sends data form-url-encoded, not as a raw body.
        UnityWebRequest uwr = UnityWebRequest.Post(serverURL, data);

        yield return uwr.Send();//发送请求
        if (uwr.isHttpError || uwr.isNetworkError)
        {
            Debug.Log(uwr.error);
        }
        else
        {
            Debug.Log("_Post complete!");
        }

        if (actionResult != null)
            actionResult(uwr);//返回请求结果　

    }
    /// <summary>
    /// 通过Put请求上传
    /// </summary>
    /// <param name="url"></param>
    /// <param name="contentBytes"></param>
    /// <param name="actionResult"></param>
    /// <param name="contentType"></param>
    /// <returns></returns>
    IEnumerator _UploadByPut(string url, byte[] contentBytes, Action<bool> actionResult, string contentType = "application/octet-stream")
    {
        var unityWebRequest = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPUT);
        UploadHandler uploader = new UploadHandlerRaw(contentBytes);
        uploader.contentType = contentType;
        unityWebRequest.uploadHandler = uploader;

        yield return unityWebRequest.Send();

        // Only success or failure is reported; the response body is not passed on.
        var isSuccess = true;
        if (unityWebRequest.isNetworkError || unityWebRequest.isHttpError)
        {
            isSuccess = false;
        }

        if (actionResult != null)
            actionResult(isSuccess);

        unityWebRequest.Dispose();
    }
}
