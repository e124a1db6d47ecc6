using System.Text.Json;

// Reads the product id out of a Unity IAP receipt {"Store", "TransactionID", "Payload"}: Payload is a JSON
// string of {"json", "signature"}, and json a JSON string of Google's purchase data (orderId, productId ...).
public class GooglePurchaseData
{
    public GooglePurchaseJson json;

    public GooglePurchaseData(string receipt)
    {
        json = new GooglePurchaseJson();
        if (string.IsNullOrEmpty(receipt))
        {
            return;
        }
        try
        {
            string payload = ReadString(receipt, "Payload");
            string inner = ReadString(payload, "json");
            json.productId = ReadString(inner, "productId");
        }
        catch (JsonException)
        {
            json.productId = null;
        }
    }

    // The value of a property of a JSON object: a string as is, anything else as its JSON text
    private static string ReadString(string objectJson, string name)
    {
        if (string.IsNullOrEmpty(objectJson))
        {
            return null;
        }
        using (JsonDocument document = JsonDocument.Parse(objectJson))
        {
            JsonElement value;
            if (document.RootElement.ValueKind != JsonValueKind.Object || !document.RootElement.TryGetProperty(name, out value))
            {
                return null;
            }
            return value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
        }
    }
}

public class GooglePurchaseJson
{
    public string productId;
}
