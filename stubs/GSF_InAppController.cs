// Stand-in for the game framework's in-app billing controller: the store answers unpaid unless a test says otherwise.
using UnityEngine;

public class GSF_InAppController
{
    private static GSF_InAppController instance;

    public static GSF_InAppController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GSF_InAppController();
            }
            return instance;
        }
    }

    // Set only by a test; the game never sets it.
    public bool AnswerPaid;

    public void BuyInAppProduct(int productId)
    {
        Debug.Log("Billing: buy product " + productId + " requested");
        if (AnswerPaid)
        {
            Debug.Log("Billing: product " + productId + " paid");
        }
        else
        {
            Debug.Log("Billing: product " + productId + " not paid, purchase not made");
        }
    }

    public void RestorePurchases()
    {
        Debug.Log("Billing: restore purchases requested");
        Debug.Log("Billing: nothing to restore");
    }
}
