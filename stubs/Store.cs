// Stand-in for the app store's billing (not the real one): it knows one price text, a purchase
// answers unpaid and a restore finds nothing. Only a test's own call to AnswerPaid makes it
// answer paid.
using System;
using System.Collections.Generic;

public static class Store
{
    static bool answerPaid;
    static readonly HashSet<string> owned = new HashSet<string>();

    /// <summary>For tests only: later purchases answer paid.</summary>
    public static void AnswerPaid(bool paid) { answerPaid = paid; owned.Clear(); }

    public static string GetPrice(string productId) { return "$1.99"; }

    public static bool Owns(string productId) { return owned.Contains(productId); }

    public static void Purchase(string productId, Action<bool> onResult)
    {
        if (answerPaid) owned.Add(productId);
        onResult(answerPaid);
    }

    public static void Restore(Action<IEnumerable<string>> onResult) { onResult(new List<string>(owned)); }
}
