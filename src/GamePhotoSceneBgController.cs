/*
 * Drives a photo scene backdrop that is either a sideways-scrolling ring of image backgrounds or a
 * live device camera feed. For images, a circular list of asset data feeds a fixed ring of
 * SceneImageBackground objects. Drags, swipes or SelectNextImage shift the ring,
 * MoveImagBackground wraps whichever background leaves one end to the other end with the
 * neighbouring asset, and AutoAlignImageBackground eases the ring until a background is centred
 * again. InitFirstImageBackground must run before InitPreloadedImageBackground. For the camera,
 * InitCameraBackground creates the surface, and SwitchCamera flips it around X while
 * PrepareNextWebCamTexture starts the other device.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using RenreRia.DressOrganization;
using RenreRia.GlobalCommon;

internal class GamePhotoSceneBgController : MonoBehaviour
{
  /// <summary>
  /// Only stored and returned through CurrBackgroundMode; nothing in this class branches on it.
  /// </summary>
  public enum BackgroundMode {
    Non = 0,
    ImageMode = 1,
    CameraMode = 2,
    ModeSwitch = 3
  }

  public GameObject sceneBackgroundObjectPrefab;
  public Transform mBackgroundRootTrans;

  /// <summary>
  /// Backgrounds kept on each side of the current one, so the ring holds 2n+1 of them; a negative
  /// value is raised to 0 in InitFirstImageBackground.
  /// </summary>
  public int imageBackgroundPreloadedMaxCountPreSide = 1;
  
  // 图片关联信息
  private LinkedList<TallenorAssetRefData> mImageBackgroundAssetDatas;
  /// <summary>
  /// Backgrounds in left-to-right order of x position; the same nodes are relinked between the ends
  /// as the ring scrolls, so the count stays fixed after preloading.
  /// </summary>
  private LinkedList<SceneImageBackground> mShowedImageBackgrounds;
  /// <summary>
  /// The centred background; it steps to a neighbouring node whenever MoveImagBackground wraps an
  /// end.
  /// </summary>
  private LinkedListNode<SceneImageBackground> mCurrImageBackgroundNode;
    
  private Transform mCurrImageBackgroundTrans;
  /// <summary>
  /// Horizontal distance between neighbouring backgrounds, set to 2, matching the 2x2 size given to
  /// each UITexture.
  /// </summary>
  private float mImageBackgroundSpacingX;
  /// <summary>
  /// Wrap thresholds: once the leftmost x falls below the first, or the rightmost x rises above the
  /// last, that background moves to the other end.
  /// </summary>
  private float mFirstImageBackgroundLimitPosX;
  private float mLastImageBackgroundLimitPosX;

  public Shader backCameraShader;
  public Shader frontCameraShader;

  private WebCamTexture mCurrWebCamTexture;
  private WebCamTexture mNextWebCamTexture;

  /// <summary>
  /// Set false as soon as PrepareNextWebCamTexture starts and true when it ends; SwitchCamera polls
  /// it.
  /// </summary>
  private bool mNextWebCameraTextureIsReady;
  private bool mCurrIsForeCamera;
  private ScreenOrientation mCurrScreenOrientation;

  private bool mCameraIsSwitching;
  private UITexture mCameraBackground;
  private Transform mCameraBackgroundTrans;


  // 当前背景模式
  private BackgroundMode mBackgroundMode;


  // 背景滑动相关参数
  private float mImageBackgroundScrollTotalTime;
  /// <summary>
  /// Seconds spent in the current eased alignment; divided by the total time, it gives the lerp
  /// fraction.
  /// </summary>
  private float mImageBackgroundScrolledTime;
  /// <summary>
  /// Where the scrolled distance must end; SelectNextImage moves it by one spacing, and a finished
  /// alignment resets it to 0.
  /// </summary>
  private float mImageBackgroundScrollTargetDistance;
  /// <summary>
  /// Horizontal offset applied since the last finished alignment; during a drag it is kept within
  /// half a spacing of zero.
  /// </summary>
  private float mImageBackgroundScrolledDistance;
  private bool mImageBackgroundIsMoving;

  /// <summary>
  /// False while a finger drags, which holds AutoAlignImageBackground in its wait loop.
  /// </summary>
  private bool mAllowAutoAlignMove = true;
  /// <summary>
  /// Cleared when a drag has already crossed half a spacing, so the swipe that ends that drag is
  /// ignored once.
  /// </summary>
  private bool mGestureCanSwipe = true;

  private bool mAlbumPictureIsProcessing;


  // 初始化首个图片背景
  public void InitFirstImageBackground()
  {
    Dictionary<string, TallenorAssetBundleAssetRefData<Texture2D>> bundleDatas = TallenorDressAssetManager.SharedManager.BackgroundBundleDatas;

    string[] priorityData = TallenorDressController.SharedController.DressPriorityBackgroundNames;

    string firstBackgroundKey = null;
    int firstIndex = 0;
    // A random name from the priority list is preferred; a random index over all bundles is used
    // only when there is no such name.
    if (priorityData != null && priorityData.Length > 0)
      firstBackgroundKey = priorityData[Random.Range(0, priorityData.Length)];
    if (firstBackgroundKey == null)
      firstIndex = Random.Range(0, bundleDatas.Count);

    LinkedListNode<TallenorAssetRefData> firstNode = null;

    mImageBackgroundAssetDatas = new LinkedList<TallenorAssetRefData>();
    // The asset list follows the dictionary's enumeration order. firstNode is found either by key
    // or by counting firstIndex down, so firstIndex 2 picks the third entry. If the priority name
    // is not a key, firstNode stays null and the first background has no asset to load.
    foreach (KeyValuePair<string, TallenorAssetBundleAssetRefData<Texture2D>> pair in bundleDatas)
    {
      LinkedListNode<TallenorAssetRefData> assetNode = new LinkedListNode<TallenorAssetRefData>(pair.Value);
      mImageBackgroundAssetDatas.AddLast(assetNode);
      if (firstBackgroundKey != null)
      {
        if (pair.Key == firstBackgroundKey)
          firstNode = assetNode;
      }
      else 
      {
        if (firstIndex == 0)
          firstNode = assetNode;
        firstIndex--;
      }
    }
    
    // Depth 0 keeps the current background above the preloaded ones, which are created at depth
    // -1. It stays hidden until InitPreloadedImageBackground.
    SceneImageBackground first = GenerateImageBackground(sceneBackgroundObjectPrefab, firstNode, 0, true);
    mCurrImageBackgroundNode = new LinkedListNode<SceneImageBackground>(first);
    mShowedImageBackgrounds = new LinkedList<SceneImageBackground>();
    mShowedImageBackgrounds.AddLast(mCurrImageBackgroundNode);

    mCurrImageBackgroundTrans = first.UiBackground.transform;
    mCurrImageBackgroundTrans.gameObject.SetActive(false);

    if (imageBackgroundPreloadedMaxCountPreSide < 0)
      imageBackgroundPreloadedMaxCountPreSide = 0;

    mImageBackgroundSpacingX = 2f;
  }

  // 初始化预载入的图片背景
  public void InitPreloadedImageBackground()
  {
    mCurrImageBackgroundNode.Value.UiBackground.NormalizeUITextureUVRect(true);
    mCurrImageBackgroundTrans.gameObject.SetActive(true);

    Vector3 localPos = mCurrImageBackgroundTrans.localPosition;

    // With spacing 2, one background per side and the current one at x 0, the limits are -3.9995
    // and 3.9995. The 0.0005 margin makes a background that has moved a full spacing, to exactly
    // -4 or 4, count as past the limit.
    mFirstImageBackgroundLimitPosX = localPos.x - mImageBackgroundSpacingX*(imageBackgroundPreloadedMaxCountPreSide + 1) + 0.0005f;
    mLastImageBackgroundLimitPosX = localPos.x + mImageBackgroundSpacingX*(imageBackgroundPreloadedMaxCountPreSide + 1) - 0.0005f;

    // 预载左边的图片插入到正常图片列表的前端
    for (int i = 0; i < imageBackgroundPreloadedMaxCountPreSide; i++)
    {
      // Each new left neighbour takes the asset before the current leftmost's asset, wrapping from
      // the list's first entry to its last. It is added in front so the list stays in x order.
      LinkedListNode<TallenorAssetRefData> prevNode = GetPrevImageAssetDataNode(mShowedImageBackgrounds.First.Value.LinkedAssetDataNode);

      SceneImageBackground prevMiddle = GenerateImageBackground(sceneBackgroundObjectPrefab, prevNode, -1, true);
      localPos.x -= mImageBackgroundSpacingX;
      prevMiddle.UiBackground.transform.localPosition = localPos;

      mShowedImageBackgrounds.AddFirst(new LinkedListNode<SceneImageBackground>(prevMiddle));
    }

    localPos = mCurrImageBackgroundTrans.localPosition;

    // 预载右边的图片插入到正常图片列表的后端
    for (int i = 0; i < imageBackgroundPreloadedMaxCountPreSide; i++)
    {
      // Mirror of the left loop: the asset after the rightmost one, placed one spacing further
      // right and appended.
      LinkedListNode<TallenorAssetRefData> nextNode = GetNextImageAssetDataNode(mShowedImageBackgrounds.Last.Value.LinkedAssetDataNode);

      SceneImageBackground nextMiddle = GenerateImageBackground(sceneBackgroundObjectPrefab, nextNode, -1, true);
      localPos.x += mImageBackgroundSpacingX;
      nextMiddle.UiBackground.transform.localPosition = localPos;

      mShowedImageBackgrounds.AddLast(new LinkedListNode<SceneImageBackground>(nextMiddle));
    }

    mImageBackgroundScrolledTime = 0f;
    mImageBackgroundScrollTargetDistance = 0f;
    mImageBackgroundScrolledDistance = 0f;
  }

  // 清除预载入的图片背景
  public void CleanPreloadedImageBackground()
  {
    if (mShowedImageBackgrounds != null)
    {
      LinkedListNode<SceneImageBackground> node = mShowedImageBackgrounds.First;
      while (node != null)
      {
        // The current background is kept so the scene can go on using it. It is only hidden, and
        // the list is left holding that single node.
        if (node == mCurrImageBackgroundNode)
        {
          node = node.Next;
          continue;
        }

        SceneImageBackground image = node.Value;
        image.CleanBackground();
        if (image.UiBackground != null)
          GameObject.Destroy(image.UiBackground.gameObject);

        LinkedListNode<SceneImageBackground> nextNode = node.Next;
        mShowedImageBackgrounds.Remove(node);
        node = nextNode;  
      }

      mCurrImageBackgroundTrans.gameObject.SetActive(false);
    }
  }

  // 清除所有的图片背景
  public void CleanImageBackground()
  {
    if (mShowedImageBackgrounds != null)
    {
      // Unlike CleanPreloadedImageBackground, this also destroys the current background and drops
      // the list; after that, MoveImagBackground returns at once.
      for (LinkedListNode<SceneImageBackground> node = mShowedImageBackgrounds.First; node != null; node = node.Next)
      {
        SceneImageBackground image = node.Value;
        image.CleanBackground();
        if (image.UiBackground != null)
          GameObject.Destroy(image.UiBackground.gameObject);
      }
      mShowedImageBackgrounds.Clear();
      mShowedImageBackgrounds = null;
    }
  }

  // 生成图片背景
  private SceneImageBackground GenerateImageBackground(GameObject pPrefab, LinkedListNode<TallenorAssetRefData> pAssetDataNode, int pDepth, bool pNormalizeScale)
  {
    UITexture uiBackground = GenerateBackgroundUITexture(pPrefab, pDepth);
    // The constructor starts loading the asset's texture as a coroutine on this controller.
    return new SceneImageBackground(this, uiBackground, pAssetDataNode);
  }

  // 移动图片背景
  private void MoveImagBackground(Vector3 pDeltaPos)
  {
    if (mShowedImageBackgrounds == null)
      return;

    // Every background moves by the same delta first; then the ends are wrapped.
    for (LinkedListNode<SceneImageBackground> node = mShowedImageBackgrounds.First; node != null; node = node.Next)
    {
      node.Value.UiBackground.transform.localPosition += pDeltaPos;
    }

    Vector3 localPos = mShowedImageBackgrounds.First.Value.UiBackground.transform.localPosition;
    // Leftmost past the limit: it moves to one spacing right of the rightmost and shows the asset
    // after it. With backgrounds at -2, 0 and 2 and the current one at 0, a delta of -2.1 gives
    // -4.1, -2.1 and -0.1. The first moves to 1.9, and the current pointer steps from the -2.1
    // node to the -0.1 node, the one now nearest 0. The loop repeats in case one delta crosses
    // several spacings.
    while (localPos.x < mFirstImageBackgroundLimitPosX)
    {
      LinkedListNode<SceneImageBackground> firstNode = mShowedImageBackgrounds.First;
      mShowedImageBackgrounds.RemoveFirst();

      // With no preloaded sides the list is empty after the removal, so the background is placed
      // relative to itself.
      SceneImageBackground lastImage = mShowedImageBackgrounds.Last != null ? mShowedImageBackgrounds.Last.Value : firstNode.Value;
      Vector3 lastLocalPos = lastImage.UiBackground.transform.localPosition;
      lastLocalPos.x += mImageBackgroundSpacingX;

      LinkedListNode<TallenorAssetRefData> nextNode = GetNextImageAssetDataNode(lastImage.LinkedAssetDataNode);
      firstNode.Value.SwitchLinkedAssetDataNode(nextNode);
      firstNode.Value.UiBackground.transform.localPosition = lastLocalPos;

      mShowedImageBackgrounds.AddLast(firstNode);

      if (mCurrImageBackgroundNode.Next != null)
      {
        mCurrImageBackgroundNode = mCurrImageBackgroundNode.Next;
        mCurrImageBackgroundTrans = mCurrImageBackgroundNode.Value.UiBackground.transform;
      }

      localPos = mShowedImageBackgrounds.First.Value.UiBackground.transform.localPosition;
    }

    localPos = mShowedImageBackgrounds.Last.Value.UiBackground.transform.localPosition;
    // Mirror case for the rightmost background passing the right limit.
    while (localPos.x > mLastImageBackgroundLimitPosX)
    {
      LinkedListNode<SceneImageBackground> lastNode = mShowedImageBackgrounds.Last;
      mShowedImageBackgrounds.RemoveLast();

      SceneImageBackground firstImage = mShowedImageBackgrounds.First != null ? mShowedImageBackgrounds.First.Value : lastNode.Value;
      Vector3 firstLocalPos = firstImage.UiBackground.transform.localPosition;
      firstLocalPos.x -= mImageBackgroundSpacingX;

      LinkedListNode<TallenorAssetRefData> prevNode = GetPrevImageAssetDataNode(firstImage.LinkedAssetDataNode);
      lastNode.Value.SwitchLinkedAssetDataNode(prevNode);
      lastNode.Value.UiBackground.transform.localPosition = firstLocalPos;

      mShowedImageBackgrounds.AddFirst(lastNode);

      if (mCurrImageBackgroundNode.Previous != null)
      {
        mCurrImageBackgroundNode = mCurrImageBackgroundNode.Previous;
        mCurrImageBackgroundTrans = mCurrImageBackgroundNode.Value.UiBackground.transform;
      }

      localPos = mShowedImageBackgrounds.Last.Value.UiBackground.transform.localPosition;
    }
  }

  /// <summary>
  /// Treats the asset list as a ring: after the last entry comes the first, and
  /// GetPrevImageAssetDataNode wraps the other way.
  /// </summary>
  private LinkedListNode<TallenorAssetRefData> GetNextImageAssetDataNode(LinkedListNode<TallenorAssetRefData> pAssetDataNode)
  {
    if (pAssetDataNode.Next == null)
      return mImageBackgroundAssetDatas.First;

    return pAssetDataNode.Next;
  }

  private LinkedListNode<TallenorAssetRefData> GetPrevImageAssetDataNode(LinkedListNode<TallenorAssetRefData> pAssetDataNode)
  {
    if (pAssetDataNode.Previous == null)
      return mImageBackgroundAssetDatas.Last;

    return pAssetDataNode.Previous;
  }

  /// <summary>
  /// Inserts the given texture into the asset ring right after the current background's asset and
  /// makes the current background show it. Each background left of the current one steps forward
  /// one asset, so the row stays consecutive: with one per side showing Z, A and B, they end up
  /// showing A, the new texture and B. Null input changes nothing.
  /// </summary>
  public void SetImage(TallenorTextureRefData pTextureData)
  {
    if (pTextureData != null)
    {
      SceneImageBackground backgroundImage = null;
      for (LinkedListNode<SceneImageBackground> node = mShowedImageBackgrounds.First; node != mCurrImageBackgroundNode; node = node.Next)
      {
        backgroundImage = node.Value;
        backgroundImage.SwitchLinkedAssetDataNode(GetNextImageAssetDataNode(backgroundImage.LinkedAssetDataNode));
      }

      backgroundImage = mCurrImageBackgroundNode.Value;
      LinkedListNode<TallenorAssetRefData> newImageAssetDataNode = new LinkedListNode<TallenorAssetRefData>(pTextureData);
      mImageBackgroundAssetDatas.AddAfter(backgroundImage.LinkedAssetDataNode, newImageAssetDataNode);
      backgroundImage.SwitchLinkedAssetDataNode(newImageAssetDataNode);
    }
  }

  // 生成UI Texture
  protected UITexture GenerateBackgroundUITexture(GameObject pPrefab, int pDepth)
  {
    // Creates the prefab under the background root and returns null if that fails or the object
    // has no UITexture. The texture starts empty, at 2x2, with the given depth.
    GameObject uiObject = TallenorGlobalDefs.AddChild(mBackgroundRootTrans.gameObject, pPrefab);
    if (!uiObject)
      return null;
    UITexture uiTexture = uiObject.GetComponent<UITexture>();
    if (!uiTexture)
      return null;
    uiTexture.mainTexture = null;
    uiTexture.depth = pDepth;
    uiTexture.width = 2;
    uiTexture.height = 2;
    return uiTexture;
  }

  /// <summary>
  /// Next lowers the target by one spacing, so the ring moves left and the right neighbour slides
  /// to the centre. Targets add up across calls until an alignment finishes; if one is already
  /// running, the new coroutine exits at once and the running one follows the updated target.
  /// </summary>
  public void SelectNextImage(bool pNext)
  {
    mImageBackgroundScrollTotalTime = 2f;
    mImageBackgroundScrolledTime = 0f;
    if (pNext)
    {
      mImageBackgroundScrollTargetDistance -= mImageBackgroundSpacingX;
    }
    else
    {
      mImageBackgroundScrollTargetDistance += mImageBackgroundSpacingX;
    }

    StartCoroutine(AutoAlignImageBackground());
  }

  // 初始化摄像头背景
  public void InitCameraBackground()
  {
    mCameraBackground = GenerateBackgroundUITexture(sceneBackgroundObjectPrefab, 0);
    mCameraBackgroundTrans = mCameraBackground.transform;

    mCurrWebCamTexture = null;
    mNextWebCamTexture = null;

    // True when a back device name exists, so the first SwitchCamera, which opens the opposite
    // side, starts the back camera.
    mCurrIsForeCamera = GamePluginManager.ShareManager.BackWebCamDeviceName != null;

    // Unknown never equals a real orientation, so the next UpdateCameraBackgroundTextureDirection
    // call reapplies the scale.
    mCurrScreenOrientation = ScreenOrientation.Unknown;
  }

  // 清除摄像头背景
  public void CleanCameraBackground()
  {
    if (mCameraBackground != null)
    {
      GameObject.Destroy(mCameraBackground.gameObject);
      mCameraBackground = null;
      mCameraBackgroundTrans = null;
    }
    if (mCurrWebCamTexture != null)
    {
      mCurrWebCamTexture.Stop();
      GameObject.Destroy(mCurrWebCamTexture);
      mCurrWebCamTexture = null;
    }
    if (mNextWebCamTexture != null)
    {
      mNextWebCamTexture.Stop();
      GameObject.Destroy(mNextWebCamTexture);
      mNextWebCamTexture = null;
    }
  }

  public bool CanSwitchCamera
  {
    // Switching needs both devices to be named.
    get { return !string.IsNullOrEmpty(GamePluginManager.ShareManager.BackWebCamDeviceName) && !string.IsNullOrEmpty(GamePluginManager.ShareManager.ForeWebCamDeviceName); }
  }

  /// <summary>
  /// Flips the camera surface around X in two halves of pDuration. The old feed turns edge-on at 90
  /// degrees, the other device's texture is swapped in, then the surface turns on to the target.
  /// Fore camera views sit at 180 degrees and back ones at 0. Forced calls skip the CanSwitchCamera
  /// check and the first half. mCameraIsSwitching stays true for the whole switch.
  /// </summary>
  public IEnumerator SwitchCamera(float pDuration, bool pIsForced = false)
  {
    mCameraIsSwitching = true;

    if (CanSwitchCamera || pIsForced)
    {
      Vector3 eulerAngle = Vector3.zero;
      Vector3 targetEulerAngle = Vector3.zero;
      Vector3 middleEulerAngle = Vector3.zero;
      middleEulerAngle.x = 90;

      if (mCurrIsForeCamera)
        eulerAngle.x = 180f;
      else
        targetEulerAngle.x = 180f;

      if (pIsForced == false)
      {
        if (mCurrWebCamTexture != null)
          mCurrWebCamTexture.Pause();
        yield return StartCoroutine(RotateBackground(mCameraBackgroundTrans, pDuration / 2, eulerAngle, middleEulerAngle));
        mCameraBackground.mainTexture = null;
        if (mCurrWebCamTexture != null)
        {
          mCurrWebCamTexture.Stop();
          GameObject.Destroy(mCurrWebCamTexture);
          mCurrWebCamTexture = null;
        }
      }

      // PrepareNextWebCamTexture clears the ready flag before its first yield, so this wait cannot
      // see a stale true left from an earlier switch.
      StartCoroutine(PrepareNextWebCamTexture(!mCurrIsForeCamera));
      while (!mNextWebCameraTextureIsReady)
      {
        yield return new WaitForEndOfFrame();
      }

      if (mNextWebCamTexture) Debug.Log("Switching webcamtexture rotationangle is:" + mNextWebCamTexture.videoRotationAngle +
                                        "Switching webcamtexture VerticallyMirrored is:" + mNextWebCamTexture.videoVerticallyMirrored);

      mCurrIsForeCamera = !mCurrIsForeCamera;
      // Forces the orientation scale to be recomputed for the new camera's reversed flag.
      mCurrScreenOrientation = ScreenOrientation.Unknown;
      mCurrWebCamTexture = mNextWebCamTexture;
      // If no device could be opened, the surface finishes its turn with no texture.
      mCameraBackground.shader = mCurrIsForeCamera ? frontCameraShader : backCameraShader;

      if (mCurrWebCamTexture != null)
      {
        mCameraBackground.mainTexture = mCurrWebCamTexture;
        mCameraBackground.NormalizeUITextureUVRect(true);
      }
      yield return StartCoroutine(RotateBackground(mCameraBackgroundTrans, pDuration / 2, middleEulerAngle, targetEulerAngle));

      if (mCurrWebCamTexture) Debug.Log("After Switching webcamtexture rotationangle is:" + mCurrWebCamTexture.videoRotationAngle +
                                        "After Switching webcamtexture VerticallyMirrored is:" + mCurrWebCamTexture.videoVerticallyMirrored);
    }

    mCameraIsSwitching = false;
  }

  /// <summary>
  /// The texture size is the screen size times the plugin ratio, so 1080x1920 at 0.5 gives 540x960,
  /// at 12 fps. Ready is set even when no device name exists, so SwitchCamera does not wait on a
  /// missing device.
  /// </summary>
  private IEnumerator PrepareNextWebCamTexture(bool pIsForeCamera)
  {
    mNextWebCameraTextureIsReady = false;
    mNextWebCamTexture = null;

    string webCamDeviceName = pIsForeCamera ? GamePluginManager.ShareManager.ForeWebCamDeviceName : GamePluginManager.ShareManager.BackWebCamDeviceName;
    if (!string.IsNullOrEmpty(webCamDeviceName))
    {
      float textureRatio = GamePluginManager.ShareManager.ScreenshotScaleRatio;
      int textureWidth = (int)(Screen.width * textureRatio);
      int textureHeight = (int)(Screen.height * textureRatio);
      int textureFPS = 12;
      mNextWebCamTexture = new WebCamTexture(webCamDeviceName, textureWidth, textureHeight, textureFPS);
      Debug.LogWarning("WebCamTexture: fore-" + webCamDeviceName +
                                          "(" + pIsForeCamera + "), " +
                                          "(" + textureWidth + ", " + textureHeight + "), " + "fps-" + textureFPS);
    }

    if (mNextWebCamTexture != null)
    {
      mNextWebCamTexture.Play();
    
      // A size under 64 in either dimension is treated as the camera not yet delivering frames.
      while (mNextWebCamTexture.width < 64 || mNextWebCamTexture.height < 64)
      {
        yield return new WaitForEndOfFrame();
      }
    }

    mNextWebCameraTextureIsReady = true;
  }

  public IEnumerator RotateBackground(Transform pBackgroundTrans, float pDuration, Vector3 pFromEulerAngle, Vector3 pToEulerAngle)
  {
    pBackgroundTrans.localEulerAngles = pFromEulerAngle;

    float time = 0;
    while (time < pDuration)
    {
      yield return new WaitForEndOfFrame();
      time += Time.deltaTime;
      // Each frame lerps from the current angle, not the start angle, with a fraction growing
      // toward 1, so the motion eases out. From 0 to 90 with fractions 0.2 then 0.4, this gives 18
      // then about 46.8. Only x is animated.
      pFromEulerAngle.x = Mathf.LerpAngle(pFromEulerAngle.x, pToEulerAngle.x, time / pDuration);
      pBackgroundTrans.localEulerAngles = pFromEulerAngle;
    }

    // Snaps to the exact end angle; a zero or negative duration skips the loop and lands here
    // directly.
    pBackgroundTrans.localEulerAngles = pToEulerAngle;
  }

  public void UpdateCameraBackgroundTextureDirection()
  {
    if (mCameraBackground == null)
      return;
    // Runs only when the orientation has changed since the last one applied.
    if (mCurrScreenOrientation == Screen.orientation)
      return;

    mCurrScreenOrientation = Screen.orientation;

    Debug.Log("DeviceOrientation: " + Input.deviceOrientation + ", ScreenOrientation: " + Screen.orientation);
    Vector3 localScale = mCameraBackground.transform.localScale;

    // Negating both scale axes turns the image 180 degrees; Abs makes the result independent of
    // the previous sign.
    if (mCurrScreenOrientation == ScreenOrientation.LandscapeRight)
    {
      localScale.x = -Mathf.Abs(localScale.x);
      localScale.y = -Mathf.Abs(localScale.y);
    }
    else
    {
      localScale.x = Mathf.Abs(localScale.x);
      localScale.y = Mathf.Abs(localScale.y);
    }

    // Devices the plugin flags as reversed are flipped again, so LandscapeRight on a reversed
    // camera ends with positive scale.
    if ((mCurrIsForeCamera && GamePluginManager.ShareManager.FrontFacingCameraIsReversed) ||
        (!mCurrIsForeCamera && GamePluginManager.ShareManager.BackFacingCameraIsReversed))
    {
      localScale.x = -localScale.x;
      localScale.y = -localScale.y;
    }

    mCameraBackground.transform.localScale = localScale;

    if (mCurrWebCamTexture) Debug.Log("Rotation webcamtexture rotationangle is:" + mCurrWebCamTexture.videoRotationAngle +
                                      "Rotation webcamtexture VerticallyMirrored is:" + mCurrWebCamTexture.videoVerticallyMirrored);
  }

  // 监听开始滑动
  public void OnGestureStartDrag()
  {
    // Holds a running alignment until the drag ends and restarts its 2 second easing.
    mAllowAutoAlignMove = false;
    mGestureCanSwipe = true;
    mImageBackgroundScrolledTime = 0;
    mImageBackgroundScrollTotalTime = 2f;
  }

  // 监听滑动
  public void OnGestureDraging(Vector3 pHitPointOffset)
  {
    mImageBackgroundScrolledDistance += pHitPointOffset.x;
    MoveImagBackground(pHitPointOffset);
    // Once the drag passes half a spacing, the distance is measured from the neighbour now nearest
    // the centre. With spacing 2, a drag of 1.2 leaves -0.8, and alignment then moves the ring 0.8
    // further, a full step of 2. The swipe flag is cleared so the closing swipe adds no second
    // step.
    if (mImageBackgroundScrolledDistance >= mImageBackgroundSpacingX/2)
    {
      mImageBackgroundScrolledDistance -= mImageBackgroundSpacingX;
      mGestureCanSwipe = false;
    }
    else if (mImageBackgroundScrolledDistance <= -mImageBackgroundSpacingX/2)
    { 
      mImageBackgroundScrolledDistance += mImageBackgroundSpacingX;
      mGestureCanSwipe = false;
    }
  }

  // 监听结束滑动
  public void OnGestureEndDrag()
  {
    mAllowAutoAlignMove = true;

    StartCoroutine(AutoAlignImageBackground());
  }

  // 监听滑动手势
  public void OnGestureSwip(Camera pMainCamera, SwipeGesture pSwipeGesture)
  {
    // A drag that has already stepped uses up this swipe and re-arms the flag.
    if (!mGestureCanSwipe)
    {
      mGestureCanSwipe = true;
      return;
    }
    // Adding one spacing makes alignment move the ring that far left: after a 0.3 drag, a left
    // swipe gives 2.3, and easing to 0 moves by -2.3, for -2 in total.
    if (pSwipeGesture.Direction == FingerGestures.SwipeDirection.Left)
    {
      mImageBackgroundScrolledDistance += mImageBackgroundSpacingX;
    }
    else
    {
      mImageBackgroundScrolledDistance -= mImageBackgroundSpacingX;
    }
    mImageBackgroundScrolledTime = 0;
    mImageBackgroundScrollTotalTime = 2f;

    StartCoroutine(AutoAlignImageBackground());
  }

  // 自动校正影响背景的位置
  private IEnumerator AutoAlignImageBackground()
  {
    // Only one alignment runs at a time; later starts return and rely on this one reading the
    // shared fields each frame.
    if (mImageBackgroundIsMoving)
      yield break;

    mImageBackgroundIsMoving = true;

    bool bNeedMove = false;
    do 
    {
      // Ends once the distance reaches the target. Until then each frame lerps toward it with a
      // fraction that grows with time, so after the total time (2 seconds from the gesture
      // handlers) the fraction clamps at 1 and the target is reached exactly.
      bNeedMove = !Mathf.Approximately(mImageBackgroundScrolledDistance, mImageBackgroundScrollTargetDistance);
      if (!bNeedMove)
        break;

      while (!mAllowAutoAlignMove)
        yield return new WaitForEndOfFrame();

      mImageBackgroundScrolledTime += Time.deltaTime;
      float dis = Mathf.Lerp(mImageBackgroundScrolledDistance, 
                             mImageBackgroundScrollTargetDistance, 
                             mImageBackgroundScrolledTime / mImageBackgroundScrollTotalTime);

      Vector3 deltaPos = new Vector3(dis - mImageBackgroundScrolledDistance, 0, 0);
      mImageBackgroundScrolledDistance = dis;
      MoveImagBackground(deltaPos);

      yield return new WaitForEndOfFrame();
    } while (bNeedMove);

    // Zeroing all the scroll fields makes the aligned position the origin for the next gesture or
    // SelectNextImage.
    mImageBackgroundIsMoving = false;
    mImageBackgroundScrolledTime = 0;
    mImageBackgroundScrollTotalTime = 0;
    mImageBackgroundScrolledDistance = 0;
    mImageBackgroundScrollTargetDistance = 0;
  }



  public bool AlbumPictureIsProcessing
  {
    get { return mAlbumPictureIsProcessing; }
    set { mAlbumPictureIsProcessing = value; }
  }

  // 获取当前背景图片Trans
  public Transform CurrImageBackgroundTrans
  {
    // Follows the centred background as the ring wraps.
    get { return mCurrImageBackgroundTrans; }
  }

  public Transform CurrCameraBackgroundTrans
  {
    get { return mCameraBackgroundTrans; }
  }

  // 获取当前背景模式
  public BackgroundMode CurrBackgroundMode
  {
    get { return mBackgroundMode; }
    set { mBackgroundMode = value; }
  }

  // 获取当前背景图片是否已经更新
  public bool BackgroundImageIsUpdated
  {
    // True once the centred background has a texture assigned; it turns false while a rebound
    // background reloads.
    get { return mCurrImageBackgroundNode.Value.BackgroundIsUpdated; }
  }

  // 背景是否正在滑动
  public bool ImageBackgroundIsMoving
  {
    get { return mImageBackgroundIsMoving; }
  }

  // 摄像机模式是否正在切换
  public bool CameraIsSwitching
  {
    get {return mCameraIsSwitching;}
  }
}
