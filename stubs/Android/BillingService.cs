// Stand-in for the phone's billing service behind the store: every purchase is answered unpaid unless a test says otherwise.
using System.Collections.Generic;

public static class BillingService
{
    static readonly string[] Products = { "coin_doubler", "gold_1", "gold_2", "gold_3", "gold_4", "gem_1", "gem_2", "gem_3", "gem_4" };
    static readonly string[] NonConsumables = { "coin_doubler" };
    static readonly List<string> owned = new List<string>();
    static bool answerPaid;

    // The only way to get a paid answer: a test's own call.
    public static void AnswerPaidForTest(bool paid)
    {
        answerPaid = paid;
    }

    // Non-consumables bought (paid) so far, in order.
    public static IReadOnlyList<string> Owned { get { return owned; } }

    internal static bool Charge(string productId)
    {
        if (!answerPaid || System.Array.IndexOf(Products, productId) < 0)
            return false;
        if (System.Array.IndexOf(NonConsumables, productId) >= 0 && !owned.Contains(productId))
            owned.Add(productId);
        return true;
    }
}
