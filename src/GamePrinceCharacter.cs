/*
 * Switches a sprite button between normal and selected sprite pairs: Selected shows the two
 * selected sprites and hides the two normal ones, or the reverse, skipping any sprite left
 * unassigned. Start clears the selection.
 */
using UnityEngine;
using RenreRia.GlobalCommon;

public class GamePrinceCharacter : TallenorUISpriteButton
{
  public UISprite shadowTarget;
  public UISprite snowTarget;
  public UISprite shadowSelectedTarget;
  public UISprite snowSelectedTarget;
    
  bool mSelected;

  // Use this for initialization
  void Start()
  {
    Selected = false;
  }

  public bool Selected
  {
    get { return mSelected; }
    set 
    { 
      mSelected = value; 
      SetTargetActive(shadowTarget, !value);
      SetTargetActive(snowTarget, !value);
      SetTargetActive(shadowSelectedTarget, value);
      SetTargetActive(snowSelectedTarget, value);
    }
  }

  private void SetTargetActive(UISprite pTarget, bool pActive)
  {
    if (pTarget != null)
      pTarget.gameObject.SetActive(pActive);
  }
}
