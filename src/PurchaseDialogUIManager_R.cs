/*
 * Runs in-app purchases through Unity IAP: Start registers five products and starts initialization
 * with this object as the listener. Unity IAP then calls OnInitialized, which stores the store
 * controller and extension provider. BuyProductID and RestorePurchase do nothing until both are
 * set. ProcessPurchase credits gold or turns on ad removal in PlayerDBManager_R and saves, while
 * failures are only logged.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseDialogUIManager_R : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Static, so a later instance of this component finds the store already initialized and skips
    /// registering again.
    /// </summary>
    private static IStoreController storeController;      
    private static IExtensionProvider extensionProvider;

    public const string productId1 = "adremove";
    public const string productId2 = "100coin";
    public const string productId3 = "600coin";
    public const string productId4 = "1200coin";
    public const string productId5 = "2500coin";

    private void Start()
    {
        InitializePurchasing();
    }

    private bool IsInitialized ()
    {
        // 상점 제어기와 확장 제공자의 공급 확인
        return storeController != null && extensionProvider != null;
    }

    public void InitializePurchasing()
    {
        // 이미 초기화 된 경우
        if (IsInitialized())
        {
            return;
        }

        // 제품 별 소모품 목록 추가
        StandardPurchasingModule module = StandardPurchasingModule.Instance();
        var builder = ConfigurationBuilder.Instance(module);
        // Each product uses the same ID on the Apple and Google stores. The first is
        // non-consumable, so it can be restored, and the others are consumable gold packs.
        builder.AddProduct(productId1, ProductType.NonConsumable, new IDs { { productId1, AppleAppStore.Name }, { productId1, GooglePlay.Name } });
        builder.AddProduct(productId2, ProductType.Consumable, new IDs { { productId2, AppleAppStore.Name }, { productId2, GooglePlay.Name } });
        builder.AddProduct(productId3, ProductType.Consumable, new IDs { { productId3, AppleAppStore.Name }, { productId3, GooglePlay.Name } });
        builder.AddProduct(productId4, ProductType.Consumable, new IDs { { productId4, AppleAppStore.Name }, { productId4, GooglePlay.Name } });
        builder.AddProduct(productId5, ProductType.Consumable, new IDs { { productId5, AppleAppStore.Name }, { productId5, GooglePlay.Name } });


        // Initialization runs asynchronously; IsInitialized stays false until OnInitialized runs.
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyProductID(string productId)
    {
        // 구매
        try
        {
            if (IsInitialized())
            {
                Product product = storeController.products.WithID(productId);
                if(product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // Only starts the purchase; the result arrives later through ProcessPurchase
                    // or OnPurchaseFailed.
                    storeController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }
        catch (Exception e)
        {
            Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
        }
    }

    public void RestorePurchase()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }
        // Restoring is only attempted on iOS and macOS players; on other platforms it logs and
        // stops.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = extensionProvider.GetExtension<IAppleExtensions>();
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    // 초기화 성공할 때 호출되는 이벤트
    public void OnInitialized(IStoreController sc, IExtensionProvider ep)
    {
        Debug.Log("OnInitialized : PASS");
        storeController = sc;
        extensionProvider = ep;

    }

    // 초기화에 실패할 때 호출되는 이벤트
    public void OnInitializeFailed(InitializationFailureReason reason)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + reason);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
        // An ID that matches no case grants nothing, but it is still reported as Complete below.
        switch(args.purchasedProduct.definition.id)
        {
            case productId1:    // AD REMOVE
                PlayerDBManager_R.Instance.isAD = true;
                PlayerDBManager_R.Instance.SavePlayerData();
                DialogUIManager.instance.SetADremove();
                break;
            case productId2:    // 100 코인 상품
                PlayerDBManager_R.Instance.gold += 100;
                // The displayed gold is refreshed before saving, so the new balance appears at
                // once.
                PlayerDBManager_R.Instance.UpdateTextData();
                PlayerDBManager_R.Instance.SavePlayerData();
                break;
            case productId3:    // 600 코인 상품
                PlayerDBManager_R.Instance.gold += 600;
                PlayerDBManager_R.Instance.UpdateTextData();
                PlayerDBManager_R.Instance.SavePlayerData();
                break;
            case productId4:    // 1200 코인 상품
                PlayerDBManager_R.Instance.gold += 1200;
                PlayerDBManager_R.Instance.UpdateTextData();
                PlayerDBManager_R.Instance.SavePlayerData();
                break;
            case productId5:    // 2500 코인 상품
                PlayerDBManager_R.Instance.gold += 2500;
                PlayerDBManager_R.Instance.UpdateTextData();
                PlayerDBManager_R.Instance.SavePlayerData();
                break;
           
        }
        // Returning Complete tells Unity IAP the purchase has been handled, so it is not delivered
        // to ProcessPurchase again.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(UnityEngine.Purchasing.Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void OnViewAD()
    {
        ADManager_R.instance.ShowRewardAD();
    }
}
