/*
 * Start sets the collider's initial state and subscribes to the singleton event, whose handler
 * only ever enables it, so editor runs start enabled and device runs wait for the event.
 */
using UnityEngine;

using TabTale.Plugins.PSDK;

public class SplashRemoved : MonoBehaviour {

    public BoxCollider ButtonCollider;

    public SplashRemoved () {

    }

    void Start () {
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
            ButtonCollider.enabled = true;
        } else {
            ButtonCollider.enabled = false;
        }

        PsdkEventSystem.Instance.onSplashRemoved += OnSplashRemoved;
    }

    void OnDestroy () {
        // Unsubscribing stops the singleton from keeping this destroyed component and calling it
        // later.
        PsdkEventSystem.Instance.onSplashRemoved -= OnSplashRemoved;
    }

    void OnSplashRemoved () {
        ButtonCollider.enabled = true;
    }
}
