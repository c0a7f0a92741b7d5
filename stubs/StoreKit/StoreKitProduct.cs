// Stand-in for the StoreKit plug-in's product record (a Prime31-style DTO, global namespace): the
// store's description of one product, as the game's StoreKitManager receives it from the native
// payment bridge. A data carrier only. productsFromJson reads a JSON array of objects whose keys
// are the member names below (through Newtonsoft.Json).
using System.Collections.Generic;
using Newtonsoft.Json;

public class StoreKitProduct
{
    public string productIdentifier { get; set; }
    public string formattedPrice { get; set; }
    public string currencyCode { get; set; }
    // The price in millionths of the currency unit, as text (e.g. "4990000" for 4.99).
    public string price_amount_micros { get; set; }

    // Null or blank text gives an empty list.
    public static List<StoreKitProduct> productsFromJson(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return new List<StoreKitProduct>();
        List<StoreKitProduct> products = JsonConvert.DeserializeObject<List<StoreKitProduct>>(json);
        if (products == null)
            return new List<StoreKitProduct>();
        products.RemoveAll(product => product == null);
        return products;
    }
}
