/*
 * Keeps one privacy settings button alive across scene loads and sets its visibility from the SDK
 * consent service. It checks at start, again when the SDK reports ready, and on every scene
 * refresh, where only the map and main scenes may show it. The button is looked up lazily from
 * children, so show and hide work even before Start has cached it. Separately, it relays the SDK's
 * block-touches event to every NGUI UICamera, so input stops while SDK dialogs are open.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;
using UnityEngine.UI;

/// <summary>
/// Privacy settings canvas. Used to show/hide the privacy settings  button.

/// </summary>
public class PrivacySettingsCanvas : MonoBehaviour {
    
    /// <summary>
    /// Null until Start or the first show or hide call finds it among the children.
    /// </summary>
    private Button _privacySettingsButton;

    private void Start() {
        
        // don't kill this because the scene changes.
        DontDestroyOnLoad(gameObject);
        
        // hook into the global touch event coming from sdk
        PsdkEventSystem.Instance.OnBlockTouchesEvent += OnBlockTouch;
        
        Debug.Log("PrivacySettingsCanvas:: Start");

        // Get the reference to the button
        _privacySettingsButton = GetComponentInChildren<Button>();
        
        // SDK option to hide the button if children settings are on etc (CCPA/COPPA)
        if (PSDKMgr.Instance != null && PSDKMgr.Instance.GetConsentService() != null) {
            if (!PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption()) {
                HidePrivacySettingsButton();
            }
        } else {
            // Without a manager or consent service the button starts hidden; the ready handler
            // subscribed below can reveal it later.
            HidePrivacySettingsButton();
        }
        
        // listen to psdk init
        PsdkEventSystem.Instance.onPsdkReady += OnPsdkReady;
    }
    
    /// <summary>
    /// Shows only when the consent service still permits the option; otherwise nothing changes, so
    /// a hidden button stays hidden.
    /// </summary>
    private void ShowPrivacySettingsButton() {
        if (_privacySettingsButton == null) {
            _privacySettingsButton = GetComponentInChildren<Button>();
        }
        
        Debug.Log("PrivacySettingsCanvas: ShowPrivacySettingsButton: _privacySettingsButton is " + (_privacySettingsButton != null ? "not null" : "null"));
        
        if (PSDKMgr.Instance != null && PSDKMgr.Instance.GetConsentService() != null && PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption()) {
            _privacySettingsButton.gameObject.SetActive(true); 
            _privacySettingsButton.interactable = true;
        } else {
            Debug.Log("PrivacySettingsCanvas: ShowPrivacySettingsButton: ShouldShowPrivacyPolicyOption is false");
        }
    }

    /// <summary>
    /// Hides unconditionally, turning off interaction before deactivating the object.
    /// </summary>
    private void HidePrivacySettingsButton() {
        
        if (_privacySettingsButton == null) {
            _privacySettingsButton = GetComponentInChildren<Button>();
        }
        
        Debug.Log("PrivacySettingsCanvas: HidePrivacySettingsButton _privacySettingsButton is " + (_privacySettingsButton != null ? "not null" : "null"));
        
        _privacySettingsButton.interactable = false;
        _privacySettingsButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// PSDK is ready to work
    /// </summary>
    private void OnPsdkReady()
    {
        Debug.Log("PrivacySettingsCanvas:: OnPsdkReady");

        // remove listender to psdk
        PsdkEventSystem.Instance.onPsdkReady -= OnPsdkReady;
        
        if (!PSDKMgr.Instance.GetConsentService().ShouldShowPrivacyPolicyOption()) {
            Debug.Log("PrivacySettingsCanvas:: OnPsdkReady: Removing button");
            HidePrivacySettingsButton();
        } else {
            Debug.Log("PrivacySettingsCanvas:: OnPsdkReady: Adding button");
            ShowPrivacySettingsButton();
        }
    }

    /// <summary>
    /// Every camera carrying a UICamera is toggled, so NGUI input stops everywhere while
    /// shouldBlock is true and resumes when false; cameras without one are skipped.
    /// </summary>
    private void OnBlockTouch(bool shouldBlock) {
        Debug.Log("PrivacySettingsCanvas:: OnBlockTouch : " + shouldBlock);
        foreach (var c in Camera.allCameras) {
            var uiCamera = c.GetComponent<UICamera>();
            if (uiCamera != null) {
                Debug.Log("PrivacySettingsCanvas:: OnBlockTouch : passing value to " + uiCamera.name);
                uiCamera.enabled = !shouldBlock;
            }
        }
    }

    private void OnDestroy() {
        // Detaches the handler so the SDK event stops calling into this destroyed object.
        PsdkEventSystem.Instance.OnBlockTouchesEvent -= OnBlockTouch;
    }
    
    public void OnClickPrivacySettings() {
        Debug.Log("PrivacySettingsCanvas:: OnClickPrivacySettings");
        PSDKMgr.Instance.GetConsentService().ShowPrivacySettings();
    }

    /// <summary>
    /// Used to show ot hide button when changing scenes e.g only if map or main menu
    /// </summary>
    public void RefreshPrivacySettingsButton(GameSceneId sceneId) {
       // Map and Main still pass through the consent check in ShowPrivacySettingsButton; every
       // other scene hides the button.
       if (sceneId == GameSceneId.Map || sceneId == GameSceneId.Main) {
           ShowPrivacySettingsButton();
       } else {
           HidePrivacySettingsButton();
       }
    }
    
}
