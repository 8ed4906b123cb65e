/*
 * Holds the title and context texts that SetError fills before showing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ErrorDialogUIManager_R : MonoBehaviour
{
    public Text title;
    public Text context;
}
