using UnityEngine;

/// <summary>
/// One shop entry: {"id":1, "earnType":"CANNON", "earn":1, "price":[{"priceType":"GOLD","price":200}]}.
/// </summary>
public class ShopItem
{
    public int Id;
    public Currency EarnType;
    public float Earn;
    // Array of {priceType, price}; empty when the item is free.
    public JSONObject Price;

    public ShopItem(JSONObject json)
    {
        Id = (int)json.GetField("id").f;
        EarnType = (Currency)System.Enum.Parse(typeof(Currency), json.GetField("earnType").str);
        Earn = json.HasField("earn") ? json.GetField("earn").f : 0;
        Price = json.HasField("price") ? json.GetField("price") : new JSONObject();
    }
}
