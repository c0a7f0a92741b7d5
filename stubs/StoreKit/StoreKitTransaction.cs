// Stand-in for the StoreKit plug-in's transaction record (a Prime31-style DTO, global namespace):
// what the native payment bridge reports about a purchase waiting for confirmation. A data carrier
// only: it holds the store's receipt data for the game to post to its server for verification and
// says nothing about whether the purchase is paid. transactionFromJson reads one JSON object whose
// keys are the member names below (through Newtonsoft.Json).
using Newtonsoft.Json;

public class StoreKitTransaction
{
    public string productIdentifier { get; set; }
    public string transactionIdentifier { get; set; }
    public int quantity { get; set; }
    // The store's purchase data (JSON text) and its signature, passed on unchanged.
    public string purchaseData { get; set; }
    public string dataSignature { get; set; }
    // The game's tracking id and payout id the purchase was started with.
    public string externalTrkid { get; set; }
    public string payoutid { get; set; }

    // Null or blank text gives null.
    public static StoreKitTransaction transactionFromJson(string json)
    {
        if (string.IsNullOrWhiteSpace(json))
            return null;
        return JsonConvert.DeserializeObject<StoreKitTransaction>(json);
    }
}
