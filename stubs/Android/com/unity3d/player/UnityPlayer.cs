// Plain stand-in for the device side of Unity's Android player (Java class
// com.unity3d.player.UnityPlayer): the current activity, and UnitySendMessage, which delivers a
// message to the named active object on the next frame, as on a device.
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        public static object currentActivity = new object();

        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Engine.NextFrame(() => GameObject.Find(objectName)?.SendMessage(methodName, message));
        }
    }
}
