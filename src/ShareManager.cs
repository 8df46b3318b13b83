/*
 * Defines the share targets as bit flags, the common share interface, and a singleton that
 * forwards screenshot shares to one backend. Init stores the app link that every later share
 * passes on, so sharing before Init passes a null link. Awake installs the backend of the platform:
 * Android, iOS, or elsewhere (the editor) a dummy that only logs.
 */
using UnityEngine;

/// <summary>
/// As flags, targets combine with bitwise OR; for example Facebook | Twitter is 0x0006, since each
/// value is a distinct power of two.
/// </summary>
[System.Flags]
public enum DiffusionPlatform
{
    
    Custom        = 0x0001,
    
    /**
     The item will be shared to Facebook.
     */
    Facebook      = 0x0002,
    
    /**
     The item will be shared to Twitter.
     */
    Twitter       = 0x0004,
    
    /**
     The item will be shared to Sina Weibo.
     */
    Weibo         = 0x0008,
    
    /**
     The item will be shared using the SMS (text message).
     */
    Message       = 0x0010,
    
    /**
     The item will be shared using the e-mail system.
     */
    Mail          = 0x0020,
    
    /**
     The item will be shown with the printing dialog.
     */
    Print         = 0x0040,
    
    /**
     The item's text will be copied to the pasteboard.
     */
    Copy          = 0x0080,
    
    /**
     The item will be sent to the Contacts (people) app to be assigned to a contact.
     */
    AssignToContact = 0x0100,
    
    /**
     The item will be saved to your camera roll.
     */
    SaveToCameraRoll = 0x0200,
    
    /**
     The item will be saved to your reading list in Safari.
     */
    ReadingList   = 0x0400,
    
    /**
     The item will be uploaded to Flickr.
     */
    Flickr    = 0x0800,
    
    /**
     The item will be uploaded to Vimeo.
     */
    Vimeo    = 0x1000,
    
    /**
     The item will be shared using Tencent Weibo (腾讯微博).
     */
    TencentWeibo    = 0x2000,
    
    /**
     The item will be shared using AirDrop.
     */
    AirDrop    = 0x4000,
    
}

public interface IShare
{
    /// <summary>
    /// This default headline applies only to calls made through IShare. ShareAndroid declares no
    /// default, so direct calls to it must pass a headline.
    /// </summary>
    void ShareScreenShot(string imagePath, string subject, string text, string appUrl, string headline="choose share method");
}

public class ShareManager : TTUSingleton<ShareManager>{
    private string _appUrl;

    IShare _share;
    protected override void Awake()
    {
        base.Awake();
        // The backend is created in Awake, so shares work only once the singleton has awoken.
        if (Application.platform == RuntimePlatform.Android)
        {
            _share = new ShareAndroid();
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _share = gameObject.AddComponent<ShareIOSDiffusion>();
        }
        else
        {
            _share = new ShareDummie();
        }
    }

    public void Init(string appUrl){
        _appUrl = appUrl;
    }

    public void ShareScreenShot(string imagePath, string subject, string text, string headline="choose share method"){
        // Adds the stored app link, so callers supply only the image and wording.
        _share.ShareScreenShot(imagePath, subject, text, _appUrl, headline);
    }
   
}
