/*
 * Holds a dialog's title, message text and yes/no buttons; no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class YesNoDialogUIManager_R : MonoBehaviour
{
    public Text title;
    public Text context;
    public Button yesButton;
    public Button noButton;
}
