/*
 * Holds the title and context texts that SetEnter fills in.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnterDialogUIManager : MonoBehaviour
{
    public Text title;
    public Text context;
}
