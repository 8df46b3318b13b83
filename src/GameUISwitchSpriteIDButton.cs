/*
 * Switch sprite button carrying an inspector-set id, exposed to identifier lookups via an explicit
 * IGameUIButtonIdentifier implementation.
 */
using UnityEngine;

using RenreRia.GlobalCommon;

[AddComponentMenu("Game/UI/Sprite Button (ID) - Switch")]
public class GameUISwitchSpriteIDButton : TallenorUISwitchSpriteButton, IGameUIButtonIdentifier
{
	public GameButtonId buttonId;
	
	
	//Interface implement
	GameButtonId IGameUIButtonIdentifier.ButtonId{get{return buttonId;}}
}
