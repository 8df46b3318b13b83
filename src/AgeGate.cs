/*
 * Shows a one-time age picker that a stored preference flag keeps hidden on later launches.
 * Confirm stays disabled until the picker holds a real value, and each picker change updates
 * CurrentAge. Confirming hides the gate, sends the current year minus that age to the SDK audience
 * service as birth year, and sets the flag.
 */
using UnityEngine;
using System;
using TabTale.Plugins.PSDK;

public class AgeGate : MonoBehaviour
{
    public IPTextPicker TextPicker;
    public UIButton ConfirmAgeBtn;
    public BoxCollider ConfirmAgeBtnCollider;

    public int CurrentAge;

    void Awake()
    {
        // A flag of 1 means the age was already given, so the gate is hidden and the picker
        // handler is never attached.
        if (PlayerPrefs.GetInt("AgeGateAgeSet", 0) == 1)
        {
            this.transform.localScale = new Vector3(0, 0, 0);
            gameObject.SetActive(false);
        }
        else
        {
            ConfirmAgeBtn.state = UIButtonColor.State.Disabled;
            ConfirmAgeBtnCollider.enabled = false;

            TextPicker.onPickerValueUpdated += HandlePickerValueUpdate;
        }
    }

    public void ButtonClick()
    {
        this.transform.localScale = new Vector3(0, 0, 0);
        gameObject.SetActive(false);
        // For example, age 7 sends the current year minus 7, and "80+" sends the current year
        // minus 80.
        PSDKMgr.Instance.GetAudience().SetBirthYear(DateTime.Now.Year - CurrentAge);
        PlayerPrefs.SetInt("AgeGateAgeSet", 1);
        var birthYear = DateTime.Now.Year - CurrentAge;
        Debug.LogError("Sent Birth Year to PSDK= " + birthYear.ToString());
    }

    void HandlePickerValueUpdate()
    {
        // "--" resets CurrentAge to 0 and disables confirm; any label other than "80+" must parse
        // as an integer, or int.Parse throws.
        if (TextPicker.CurrentLabelText == "--")
        {
            ConfirmAgeBtn.state = UIButtonColor.State.Disabled;
            ConfirmAgeBtnCollider.enabled = false;
            CurrentAge = 0;
        }
        else if (TextPicker.CurrentLabelText == "80+")
        {
            ConfirmAgeBtn.state = UIButtonColor.State.Normal;
            ConfirmAgeBtnCollider.enabled = true;
            CurrentAge = 80;
        }
        else
        {
            ConfirmAgeBtn.state = UIButtonColor.State.Normal;
            ConfirmAgeBtnCollider.enabled = true;
            CurrentAge = int.Parse(TextPicker.CurrentLabelText);
        }
    }
}
