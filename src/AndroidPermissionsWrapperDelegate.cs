/*
 * Receives permission answers from the Java wrapper through a proxy of its delegate interface. It
 * forwards each message to the wrapper singleton's non-public OnRequestPermissionsResult by
 * reflection, and drops the answer silently if that method is missing.
 */
using UnityEngine;
using System.Reflection;

internal class AndroidPermissionsWrapperDelegate : AndroidJavaProxy
{
    public AndroidPermissionsWrapperDelegate() : base("com.tabtale.androidpermissionswrapper.AndroidPermissionsWrapperDelegate")
    {

    }

    public void onRequestPermissionsResult(string message)
    {
        MethodInfo method = AndroidPermissionsWrapper.Instance.GetType().GetMethod("OnRequestPermissionsResult", BindingFlags.NonPublic | BindingFlags.Instance);

        if (method != null)
        {
            method.Invoke(AndroidPermissionsWrapper.Instance, new object[] { message });
        }
    }
}
