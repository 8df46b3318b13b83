/*
 * Static helpers shared across the game. They cover a guarded coroutine that unloads unused assets
 * and forces a garbage collection, conversion of screen or viewport points into world points or
 * picked objects, a UI texture alpha fade, aspect-preserving UV cropping, child creation, a
 * parent-chain component search, sizing a transform to a camera's view, and small angle and sign
 * tests. The methods do not depend on one another. The only shared state is the flag that stops
 * two asset cleanups from overlapping, plus a music setting property.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace RenreRia.GlobalCommon
{

    public static class TallenorGlobalDefs
    {
        public static string ResourceName_TextureWhite = "texture_fade_white";

        /// <summary>
        /// Stays set for the whole run of CleanUnusedAssets, so a second call made meanwhile
        /// returns at once instead of starting another unload.
        /// </summary>
        private static bool mAssetIsCleaning = false;
        public static IEnumerator CleanUnusedAssets()
        {
            if (mAssetIsCleaning)
            {
                yield break;
            }

            mAssetIsCleaning = true;
            float startTime = Time.time;
            long memoryBeforeClean = System.GC.GetTotalMemory(false);

            // The forced full collection runs only after the unload has finished, and the log
            // reports managed memory before minus after, with the frame count and elapsed time.
            AsyncOperation async = Resources.UnloadUnusedAssets();
            yield return async;
            System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced);

            long memoryAfterClean = System.GC.GetTotalMemory(false);
            Debug.Log(Time.frameCount + "[" + (Time.time - startTime) + "]" + "CleanUnusedAssets : " + memoryBeforeClean + " - " + memoryAfterClean + " = " + (memoryBeforeClean - memoryAfterClean));

            mAssetIsCleaning = false;
        }

        public static bool Settings_MusicIsOn { get; set; }

        /// <summary>
        /// Intersects the ray through the screen point with the plane z = pZ. Example: a camera at
        /// z = -10 looking along +z with pZ = 0 gives distance (0 - (-10)) / 1 = 10. The ray must
        /// not run parallel to that plane, because direction.z is the divisor.
        /// </summary>
        public static Vector3 GetWorldPos(Camera pCamera, Vector2 pScreenPos, float pZ)
        {
            var ray = pCamera.ScreenPointToRay(pScreenPos);
            var distance = (pZ - ray.origin.z) / ray.direction.z;
            return ray.GetPoint(distance);
        }

        /// <summary>
        /// Returns the GameObject of the nearest collider hit on the given layers along the ray
        /// through the screen point, or null when nothing is hit.
        /// </summary>
        public static GameObject PickObject(Camera pCamera, Vector2 pScreenPos, int pLayerMask = Physics.DefaultRaycastLayers)
        {
            var ray = pCamera.ScreenPointToRay(pScreenPos);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, pLayerMask))
            {
                return hitInfo.collider.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Same plane intersection as GetWorldPos, but the point is given in viewport coordinates
        /// (0..1 across the view) instead of pixels.
        /// </summary>
        public static Vector3 GetWorldPosFromViewport(Camera pCamera, Vector2 pViewportPos, float pZ)
        {
            var ray = pCamera.ViewportPointToRay(pViewportPos);
            var distance = (pZ - ray.origin.z) / ray.direction.z;
            return ray.GetPoint(distance);
        }

        /// <summary>
        /// Viewport-space counterpart of PickObject, with the same null result on a miss.
        /// </summary>
        public static GameObject PickObjectFromViewport(Camera pCamera, Vector2 pViewportPos, int pLayerMask = Physics.DefaultRaycastLayers)
        {
            var ray = pCamera.ViewportPointToRay(pViewportPos);
            RaycastHit hitInfo;
            if (Physics.Raycast(ray, out hitInfo, Mathf.Infinity, pLayerMask))
            {
                return hitInfo.collider.gameObject;
            }
            return null;
        }

        /// <summary>
        /// Fades the material alpha toward 1 when easing in or 0 when easing out. Each frame lerps
        /// from the current alpha rather than the starting one, with a factor that grows to 1. The
        /// change is therefore front-loaded, and Mathf.Lerp's clamp lands exactly on the target
        /// once time reaches pDuration, which ends the loop.
        /// </summary>
        public static IEnumerator EaseUITexture(UITexture pUiTexture, float pDuration, bool pEasingIn)
        {
            if (pUiTexture == null)
            {
                yield break;
            }

            var targetAlpha = pEasingIn ? 1.0f : 0.0f;
            Material material = pUiTexture.material;
            Color color = material.color;
            float time = 0.0f;

            while (color.a != targetAlpha)
            {
                yield return new WaitForEndOfFrame();

                time += Time.deltaTime;
                color.a = Mathf.Lerp(color.a, targetAlpha, time / pDuration);
                material.color = color;
            }

            color.a = targetAlpha;
            material.color = color;
        }

        /// <summary>
        /// Crops uvRect so the texture keeps its aspect while filling the widget, using the widget
        /// size times its world scale, or the parent's world scale times the local scale. Example:
        /// a 200x100 widget at unit scale has ratio 2 and a square texture has ratio 1. That gives
        /// g = 0.5 and uvRect (0, 0.25, 1, 0.5), the middle half of the texture's height.
        /// </summary>
        public static void NormalizeUITextureUVRect(this UITexture pUiTexture, bool pUseParentScale = false)
        {
            Vector3 scale = pUiTexture.transform.lossyScale;
            if (pUseParentScale && pUiTexture.transform.parent != null)
            {
                scale = Vector3.Scale(pUiTexture.transform.parent.lossyScale, pUiTexture.transform.localScale);
            }

            var texture = pUiTexture.mainTexture;
            float lScale = Mathf.Abs((scale.x * pUiTexture.width) / (scale.y * pUiTexture.height));
            float tScale = ((float)texture.width) / texture.height;
            if (lScale > tScale)
            {
                var g = tScale / lScale;
                pUiTexture.uvRect = new Rect(0, (1 - g) / 2, 1, g);
            }
            else
            {
                var g = lScale / tScale;
                pUiTexture.uvRect = new Rect((1 - g) / 2, 0, g, 1);
            }
        }

        /// <summary>
        /// Creates an empty object or a prefab instance. Under a parent, it resets local position,
        /// rotation and scale to identity values and copies the parent's layer.
        /// </summary>
        public static GameObject AddChild(GameObject pParent, string pName = null, GameObject pPrefab = null)
        {
            GameObject go = (pPrefab != null) ? (GameObject.Instantiate(pPrefab) as GameObject) : (new GameObject());
            if (!string.IsNullOrEmpty(pName))
            {
                go.name = pName;
            }

            if (pParent != null)
            {
                Transform t = go.transform;
                t.parent = pParent.transform;
                t.localPosition = Vector3.zero;
                t.localRotation = Quaternion.identity;
                t.localScale = Vector3.one;
                go.layer = pParent.layer;
            }

            return go;
        }

        public static GameObject AddChild(this GameObject pParent, GameObject pPrefab)
        {
            return AddChild(pParent, null, pPrefab);
        }

        /// <summary>
        /// Returns the first T found on pGo or, failing that, on each ancestor in turn up to the
        /// root. Returns null when pGo is null or no object in the chain has one.
        /// </summary>
        public static T FindInParents<T>(GameObject pGo) where T : Component
        {
            if (pGo == null)
            {
                return null;
            }

            var comp = pGo.GetComponent<T>();
            if (comp == null)
            {
                var t = pGo.transform.parent;

                while (t != null && comp == null)
                {
                    comp = t.gameObject.GetComponent<T>();
                    t = t.parent;
                }
            }

            return comp;
        }

        /// <summary>
        /// Centres the transform in front of the camera at pDistance, turns it the camera's way and
        /// scales it to the frustum there: height = 2 * d * tan(fov / 2) * pFillRatio, since PI *
        /// fov / 360 is half the vertical field of view in radians. Example: fov 60 and d 10 give
        /// about 11.5 units at ratio 1. Width follows the pixel aspect ratio.
        /// </summary>
        public static void AdjustTransformToFillCameraViewArea(Transform pTrans, Camera pCamera, float pDistance, float pFillRatio)
        {
            pTrans.position = pCamera.ScreenToWorldPoint(new Vector3(pCamera.pixelWidth / 2, pCamera.pixelHeight / 2, pDistance));
            pTrans.rotation = pCamera.transform.rotation;

            float distanceC = Vector3.Distance(pTrans.position, pCamera.transform.position);
            Vector3 scale = Vector3.one;
            scale.y = (Mathf.Tan(Mathf.PI * pCamera.fieldOfView / 360) * distanceC) * 2 * pFillRatio;
            scale.x = scale.y * pCamera.pixelWidth / pCamera.pixelHeight;

            pTrans.localScale = scale;
        }

        /// <summary>
        /// Brings an angle into -180..180 by whole turns. For example, 370 becomes 10 and -190
        /// becomes 170, while exactly 180 and -180 stay unchanged.
        /// </summary>
        public static float WrapAngle(float pAngle)
        {
            while (pAngle > 180f)
            {
                pAngle -= 360f;
            }

            while (pAngle < -180f)
            {
                pAngle += 360f;
            }

            return pAngle;
        }

        /// <summary>
        /// Zero only matches zero, so (0, 1) and (0, -1) are false while (0, 0) is true.
        /// </summary>
        public static bool IsSameSign(float pF1, float pF2)
        {
            return (pF1 < 0f && pF2 < 0f) || (pF1 > 0f && pF2 > 0f) || (pF1 == 0f && pF2 == 0f);
        }

    }

}
