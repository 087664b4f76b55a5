// Stand-in for Unity IAP's codeless IAPButton (UnityEngine.Purchasing): there is no store, so a
// purchase fails as unpaid unless a test sets IAPButton.paid. Each purchase prints one "[store]" line.
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public class ProductDefinition
    {
        public string id;
    }

    public class Product
    {
        public ProductDefinition definition;
    }

    public class IAPButton : MonoBehaviour
    {
        public class OnPurchaseCompletedEvent : UnityEvent<Product>
        {
        }

        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason>
        {
        }

        // Only the tests set this: true makes every purchase complete as if paid.
        public static bool paid;

        public string productId;

        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        public void PurchaseProduct()
        {
            Product product = new Product { definition = new ProductDefinition { id = productId } };
            if (paid)
            {
                System.Console.WriteLine("[store] purchase " + productId + " -> completed");
                onPurchaseComplete.Invoke(product);
            }
            else
            {
                System.Console.WriteLine("[store] purchase " + productId + " -> failed (unpaid)");
                onPurchaseFailed.Invoke(product, PurchaseFailureReason.PaymentDeclined);
            }
        }
    }
}
