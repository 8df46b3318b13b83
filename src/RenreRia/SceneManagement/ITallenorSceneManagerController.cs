using UnityEngine;

namespace RenreRia.SceneManagement
{
	// the owner of scene managers: it hands them the shared scene roots, camera and gesture recognizers,
	// and hears of each step of their life cycle;
	public interface ITallenorSceneManagerController {
		
#region scene life cycle notifications;
		void OnSceneWillEnter(TallenorSceneManagerBase pSceneManager);
		void OnSceneDidEnter(TallenorSceneManagerBase pSceneManager);
		void OnSceneWillExit(TallenorSceneManagerBase pSceneManager);
		void OnSceneDidExit(TallenorSceneManagerBase pSceneManager);
#endregion

#region gesture recognizers;
		TapRecognizer GestureTapRecognizer { get; }
		DragRecognizer GestureDragRecognizer { get; }
		PinchRecognizer GesturePinchRecognizer { get; }
		SwipeRecognizer GestureSwipeRecognizer { get; }
		DragRecognizer GestureTwoFingerDragRecognizer { get; }
		FingerDownDetector GestureFingerDownRecognizer { get; }
#endregion

#region scene roots;
		Camera SceneMainCamera { get; }
		Transform SceneContentRootTrans { get; }
		Transform SceneBackgroundRootTrans { get; }
		Transform SceneUIRootTrans { get; }
#endregion

#region scene status conditions;
		bool IsReadyForSceneInit { get; }
		bool IsReadyForScenePlay { get; }
		bool IsReadyForSceneExit { get; }
#endregion

		bool MusicIsOn { get; set; }
	}
}
