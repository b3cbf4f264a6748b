// Stand-in for the billing service (GoogleBillingManager): a purchase request is recorded and answered
// unpaid, so nothing is credited.
using System;
using System.Collections.Generic;

public class GoogleBillingManager
{
    /// <summary>The SKUs asked for, in order.</summary>
    public static readonly List<string> Calls = new List<string>();

    public static void purchase(string SKU)
    {
        Calls.Add(SKU);
        Console.WriteLine("[GoogleBillingManager] purchase(" + SKU + "): unpaid");
    }
}
