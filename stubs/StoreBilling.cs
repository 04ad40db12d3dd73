// Stand-in for app-store billing: every purchase answers unpaid unless a test has called
// AnswerPaidForTests(true).
using UnityEngine;

/// <summary>The store's purchase call.</summary>
public static class StoreBilling
{
    private static bool answerPaid;

    public static bool Purchase(string productId)
    {
        Debug.Log("StoreBilling: purchase of " + productId + (answerPaid ? " paid" : " not paid"));
        return answerPaid;
    }

    public static void AnswerPaidForTests(bool paid)
    {
        answerPaid = paid;
    }
}
