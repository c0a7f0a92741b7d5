// Stand-in for the store's payment bridge (the Java class an Android build's billing plug-in holds;
// global namespace): it answers the game's calls the way the store answers them, through the
// callbacks the game's StoreKitManager receives by message. The store lists every product the game
// asks for, each at PRICE; a purchase started is never paid: the store reports it canceled. Nothing
// here ever reports a purchase awaiting confirmation.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

public static class StoreKitPayment
{
    public const string PRICE = "$0.99";
    public const string PRICE_MICROS = "990000";
    public const string CURRENCY = "USD";

    // Answers a static call of the bridge (getSkuDetails, getBuyIntent, ...); reply(callback,
    // message) sends a callback to the game's StoreKitManager.
    public static void Answer(string method, object[] args, Action<string, string> reply)
    {
        switch (method)
        {
            case "getSkuDetails":
                List<StoreKitProduct> products = new List<StoreKitProduct>();
                foreach (string id in ((string)args[0]).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    products.Add(new StoreKitProduct { productIdentifier = id, formattedPrice = PRICE, price_amount_micros = PRICE_MICROS, currencyCode = CURRENCY });
                reply("productsReceived", JsonConvert.SerializeObject(products));
                break;
            case "getBuyIntent":
                reply("purchaseCanceled", "unpaid");
                break;
        }
    }
}
