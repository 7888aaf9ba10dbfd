using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One cannon in the shop's scroll list.
/// </summary>
public class CannonShopObject : MonoBehaviour
{
    public ShopItem itemInfo;
    public Image sprItem;

    public void Init()
    {
        sprItem.sprite = UISupport.Instance.uiAtlas.GetSprite("cannon_" + (int)itemInfo.Earn);
    }
}
