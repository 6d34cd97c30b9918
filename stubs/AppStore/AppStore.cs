// Stand-in for the app store's in-app billing: it answers unpaid. Every purchase fails and a
// restore finds nothing, unless a test's own call has marked a product as paid.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;

namespace AppStore
{
    public static class StoreBilling
    {
        static readonly HashSet<string> paid = new HashSet<string>();
        static readonly HashSet<string> owned = new HashSet<string>();

        static StoreBilling() { Engine.Resetting += () => { paid.Clear(); owned.Clear(); }; }

        /// <summary>For tests only: the store takes the payment for this product from now on.</summary>
        public static void PayForTest(string productId) { paid.Add(productId); }

        /// <summary>Asks the store to buy a product; the answer (bought or not, and why) comes on a later frame.</summary>
        public static void Purchase(string productId, Action<bool, string> answer)
        {
            var bought = paid.Contains(productId);
            if (bought) owned.Add(productId);
            Later(() => answer(bought, bought ? "" : "Payment declined"));
        }

        /// <summary>Asks the store for the products this user owns.</summary>
        public static void Restore(Action<string[]> answer)
        {
            var list = owned.ToArray();
            Later(() => answer(list));
        }

        static void Later(Action a)
        {
            var frame = Time.frameCount;
            Engine.Poll(() => { if (Time.frameCount <= frame) return false; a(); return true; });
        }
    }
}
