/*
 * iOS sharing through a Diffusion component. The call starts a coroutine that waits for the
 * current frame to end, then finds a scene object named Diffusion or instantiates the prefab from
 * Resources. It passes that component the text, link and image path, and drops the subject and
 * headline.
 */
using UnityEngine;
using System.Collections;


public class ShareIOSDiffusion : MonoBehaviour, IShare
{
    
    public ShareIOSDiffusion()
    {
    }
    

    public void ShareScreenShot(string imagePath, string subject, string text, string appUrl, string headline="choose share method")
    {
        Debug.Log("ShareIOSDiffusion.ShareScreenShot");
        
        StartCoroutine(ShareScreenShotCoro(imagePath, text, appUrl));
    }
    
    
    
    
    private IEnumerator ShareScreenShotCoro(string imagePath, string text, string appUrl)
    {
       
       
        yield return new WaitForEndOfFrame();
        
        GameObject diffusionGo = GameObject.Find("Diffusion");
        if (diffusionGo == null)
        {
            // The prefab must exist under Resources, or Instantiate receives null.
            diffusionGo = Resources.Load("Diffusion") as GameObject;
            diffusionGo = Instantiate(diffusionGo) as GameObject;
        }
        
        diffusionGo.GetComponent<Diffusion>().Share(text, appUrl, imagePath);
    }
    
    
}
