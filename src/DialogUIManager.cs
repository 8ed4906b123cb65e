/*
 * Keeps one persistent dialog layer: callers reach it through the static instance, and each Set
 * method turns the shared canvas on, fills the chosen dialog's title and context texts and shows
 * it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogUIManager : MonoBehaviour
{
    public GameObject canvas;
    public YesNoDialogUIManager_R yesNo;
    public ErrorDialogUIManager_R errors;
    public PurchaseDialogUIManager_R purchase;
    public PurchaseDialogUIManager_R adPurchase;
    public EnterDialogUIManager enter;

    public static DialogUIManager instance;

    private void Awake()
    {
        // The last Awake to run sets the instance, and DontDestroyOnLoad keeps this object across
        // scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// 하단바의 결제 버튼에 기능 추가 //
    /// </summary>
    public void SetOnPurchase()
    {
        // Needs an object tagged Purchase with a Button in the loaded scene; each call adds
        // another listener.
        GameObject.FindWithTag("Purchase").GetComponent<Button>().onClick.AddListener(OnPurchase);
    }
    /// <summary>
    /// 확인 창 초기 세팅 //
    /// </summary>
    public void SetYesNo(string title, string context, UnityAction call)
    {
        canvas.SetActive(true);
        yesNo.title.text = title;
        yesNo.context.text = context;
        // Clears earlier callbacks so the yes button runs only the latest call.
        yesNo.yesButton.onClick.RemoveAllListeners();
        yesNo.yesButton.onClick.AddListener(call);
        yesNo.gameObject.SetActive(true);
    }

    /// <summary>
    /// 경고 창 초기 세팅 //
    /// </summary>
    public void SetError(string title, string context)
    {
        canvas.SetActive(true);
        errors.title.text = title;
        errors.context.text = context;
        errors.gameObject.SetActive(true);
    }

    public void OnPurchase()
    {
        canvas.SetActive(true);
        // A set isAD flag opens the purchase dialog, a clear one opens adPurchase.
        if (PlayerDBManager_R.Instance.isAD)
        {
            purchase.gameObject.SetActive(true);
        }
        else
        {
            adPurchase.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 확인 창 초기 세팅 //
    /// </summary>
    public void SetEnter(string title, string context)
    {
        canvas.SetActive(true);
        enter.title.text = title;
        enter.context.text = context;
        enter.gameObject.SetActive(true);
    }

    public void SetADremove()
    {
        // Hides the ad dialog, then OnPurchase reopens whichever dialog isAD now selects.
        adPurchase.gameObject.SetActive(false);
        OnPurchase();
    }
}
