/*
 * Shares an image on Android through the Java bridge. It builds an ACTION_SEND intent carrying the
 * image as a file URI stream, a subject, and text with the app link appended. It then opens the
 * system chooser, titled with headline, from Unity's current activity.
 */
using UnityEngine;
public class ShareAndroid : IShare
{
    public ShareAndroid()
    {
    }

  
    public void  ShareScreenShot(string imagePath, string subject, string text, string appUrl, string headline)
    {
        text += "\nhttp://" + appUrl;

        AndroidJavaClass intentClass = new AndroidJavaClass("android.content.Intent");
        AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent");
        intentObject.Call<AndroidJavaObject>("setAction", intentClass.GetStatic<AndroidJavaObject>("ACTION_SEND"));
        AndroidJavaClass uriClass = new AndroidJavaClass("android.net.Uri");
        AndroidJavaObject uriObject = uriClass.CallStatic<AndroidJavaObject>("parse", "file://" + imagePath);
        intentObject.Call<AndroidJavaObject>("putExtra", intentClass.GetStatic<AndroidJavaObject>("EXTRA_STREAM"), uriObject);
        intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.SUBJECT", subject);
        intentObject.Call<AndroidJavaObject>("putExtra", "android.intent.extra.TEXT", text);
        // The type is always image/png, whatever the file holds.
        intentObject.Call<AndroidJavaObject>("setType", "image/png");
        AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("startActivity", intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, headline));
    }
}
