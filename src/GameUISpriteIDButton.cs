/*
 * Sprite button tagged with an inspector-set id, which it exposes through the
 * IGameUIButtonIdentifier interface.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

[AddComponentMenu("Game/UI/Sprite Button (ID)")]
public class GameUISpriteIDButton : TallenorUISpriteButton, IGameUIButtonIdentifier
{
	public GameButtonId buttonId;
	
	
	//Interface implement
	GameButtonId IGameUIButtonIdentifier.ButtonId{get{return buttonId;}}
}
