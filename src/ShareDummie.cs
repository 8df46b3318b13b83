using UnityEngine;

public class ShareDummie : IShare {
    
    public ShareDummie(){
    }
    
    #region Share
    public void ShareScreenShot(string imagePath, string subject, string text, string appUrl, string headline="choose share method")
    {
        Debug.Log("ShareDummie.ShareScreenShot " + subject + "," + text + "," + appUrl);
    }
    #endregion
}
