// Stand-in for the app store's billing (used by PayManager): every purchase answers unpaid unless a test sets Store.PayNext.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Store
{
    // Test switch: the next purchase is paid, then it falls back to unpaid. Only tests set it.
    public static bool PayNext;
    // Product ids asked for, in order (for tests).
    public static readonly List<string> Requests = new List<string>();

    static Store() { Host.Resetting += () => { PayNext = false; Requests.Clear(); }; }

    // Answers onResult(productId, paid) on a later frame.
    public static void Purchase(string productId, Action<string, bool> onResult)
    {
        bool paid = PayNext;
        PayNext = false;
        Requests.Add(productId);
        Debug.Log("Store: " + productId + (paid ? " paid" : " unpaid"));
        Host.Later(() => onResult(productId, paid));
    }
}
