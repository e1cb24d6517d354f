// Stand-in for the native-plugins binding (NPBinding) that asks the store for a review.
using UnityEngine;

public static class NPBinding
{
    public static readonly UtilityBinding Utility = new UtilityBinding();

    public class UtilityBinding
    {
        public readonly RateMyAppBinding RateMyApp = new RateMyAppBinding();
    }

    public class RateMyAppBinding
    {
        public void AskForReviewNow()
        {
            Debug.Log("NPBinding: asked the store for a review now");
        }
    }
}
