// Stand-in for the IPTextPicker widget of an NGUI picker add-on: a scrolling text picker. The stand-in
// keeps the label that is picked; the host picks one (Pick, stand-in only), which raises
// onPickerValueUpdated as a player's scroll would.
using System;
using UnityEngine;

public class IPTextPicker : MonoBehaviour
{
	/// <summary>The label picked; "--" before anything is picked.</summary>
	private string mCurrentLabelText = "--";

	public event Action onPickerValueUpdated;

	public string CurrentLabelText
	{
		get { return mCurrentLabelText; }
	}

	/// <summary>Stand-in only: the player scrolls the picker to pLabel; raises onPickerValueUpdated.</summary>
	public void Pick(string pLabel)
	{
		mCurrentLabelText = pLabel;
		if (onPickerValueUpdated != null) onPickerValueUpdated();
	}
}
