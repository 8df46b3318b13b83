/*
 * Binds one UITexture to one node of the controller's asset list and keeps the displayed texture
 * in step with that node. Loading runs as a coroutine on the controller: it waits until the asset
 * is downloaded, applies the texture through UseAsset or UseTexture, then requests an asset
 * cleanup. CleanBackground clears the texture and releases that use. SwitchLinkedAssetDataNode
 * cleans, rebinds and starts a new load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using RenreRia.GlobalCommon;

internal class SceneImageBackground
{
  private UITexture mUiBackground;
  private LinkedListNode<TallenorAssetRefData> mLinkedAssetDataNode;

  /// <summary>
  /// Set by CleanBackground, so a load still waiting on a download leaves the texture empty.
  /// </summary>
  private bool mIsCleaned;
  /// <summary>
  /// Each load captures a freshly incremented value, and only the latest load may apply its
  /// texture, so switching A to B to C in quick succession shows only C.
  /// </summary>
  private int mLoadCount;

  private GamePhotoSceneBgController mPhotoBgController;


  public SceneImageBackground(GamePhotoSceneBgController pPhotoBgController, UITexture pUiBackground, LinkedListNode<TallenorAssetRefData> pLinkedAssetDataNode)
  {
    mUiBackground = pUiBackground;
    mLinkedAssetDataNode = pLinkedAssetDataNode;
    mIsCleaned = false;
    mPhotoBgController = pPhotoBgController;

    mPhotoBgController.StartCoroutine(LoadBackgroundTexture());
  }

  public void CleanBackground()
  {
    mIsCleaned = true;
    // With no texture shown there is no use to release, so nothing more is done.
    if (mUiBackground.mainTexture == null)
      return;
    
    mUiBackground.mainTexture = null;

    TallenorAssetRefData assetData = mLinkedAssetDataNode.Value;
    if (assetData != null)
    {
      if (assetData is TallenorAssetBundleAssetRefData<Texture2D>)
      {
        TallenorAssetBundleAssetRefData<Texture2D> bundleAssetData = (TallenorAssetBundleAssetRefData<Texture2D>)assetData;
        bundleAssetData.UnuseAsset();
      }
      else if (assetData is TallenorTextureRefData)
      {
        TallenorTextureRefData textureData = (TallenorTextureRefData)assetData;
        textureData.UnuseTexture();
      }
      assetData.CleanAllUnusedDatas();
    }
  }

  public UITexture UiBackground
  {
    get { return mUiBackground; }
  }

  public LinkedListNode<TallenorAssetRefData> LinkedAssetDataNode
  {
    get { return mLinkedAssetDataNode; }
  }


  public bool BackgroundIsUpdated
  {
    get { return mUiBackground.mainTexture != null; }
  }

  public void SwitchLinkedAssetDataNode(LinkedListNode<TallenorAssetRefData> pAssetDataNode)
  {
    // Rebinding the same node keeps the current texture without reloading it.
    if (pAssetDataNode == mLinkedAssetDataNode)
      return;

    CleanBackground();
    // Cleared again so the load started next can apply its texture.
    mIsCleaned = false;

    mLinkedAssetDataNode = pAssetDataNode;
    mPhotoBgController.StartCoroutine(LoadBackgroundTexture());
  }

  private IEnumerator LoadBackgroundTexture()
  {
    int loadCount = ++mLoadCount;
    if (mLinkedAssetDataNode == null)
      yield break;

    TallenorAssetRefData assetData = mLinkedAssetDataNode.Value;
    if (assetData == null)
      yield break;

    while (!assetData.IsDownloaded)
    {
      yield return new WaitForEndOfFrame();
    }

    if (!mIsCleaned && loadCount == mLoadCount)
    {
      UpdateBackgroundTexture();
    }
    // Cleanup is requested whether or not this load applied its texture.
    GameMainController.SharedController.RequestCleanAssets();
  }

  private void UpdateBackgroundTexture()
  {
    Texture2D texture = null;
    if (mLinkedAssetDataNode.Value is TallenorAssetBundleAssetRefData<Texture2D>)
    {
      TallenorAssetBundleAssetRefData<Texture2D> bundleAssetData = (TallenorAssetBundleAssetRefData<Texture2D>)mLinkedAssetDataNode.Value;
      texture = bundleAssetData.UseAsset();
    }
    else if (mLinkedAssetDataNode.Value is TallenorTextureRefData)
    {
      TallenorTextureRefData textureData = (TallenorTextureRefData)mLinkedAssetDataNode.Value;
      texture = textureData.UseTexture();
    }

    if (texture != null && mUiBackground != null)
    {
      mUiBackground.mainTexture = texture;
      mUiBackground.name = texture.name;
      mUiBackground.NormalizeUITextureUVRect(false);
    }
  }
}
