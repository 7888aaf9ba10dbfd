/*
 * Runs a horizontally scrolling cannon shop. LoadShop builds one card for each shop entry whose
 * EarnType is CANNON, spaced itemWidth apart inside content, and Init calls it before showing the
 * window. While the list moves, ScrollMoved works out the centred index from content's x and
 * rescales the cards by their distance to tranCircle. Once dragging has ended and the speed drops,
 * Update calls OnEndScroll to snap that card to the centre and select it. OnSelectItem reads the
 * item's price array to decide which buy or select controls appear, and the click handlers spend
 * gold, request a reward ad or equip the cannon through PlayerData.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Relies on SettingUI.SettingWindow, called in Awake, to find the window and the close button
/// before any show or hide.
/// </summary>
public class CannonShop : SettingUI
{
    /// <summary>
    /// Only the first instance to wake sets this; later instances leave it pointing at the first.
    /// </summary>
    public static CannonShop Instance;

    public Button btnBuyGold;
    public Button btnBuyAds;
    public Button btnBuyFree;
    public Button btnSelect;
    public Text lbSelected;
    /// <summary>
    /// Holds the cards built by the last LoadShop, in the same order as listItem, so an index is
    /// valid in both lists.
    /// </summary>
    private List<CannonShopObject> allItem = new List<CannonShopObject>();    
    List<ShopItem> listItem;
    public CannonShopObject cannonShopPrefab;
    public ScrollRect scroll;
    public RectTransform content;

    /// <summary>
    /// Width of content: the span between the first and last card plus one screen, so either end
    /// card can reach the screen centre.
    /// </summary>
    private float listWidth;
    private const float itemWidth = 250;
    private const float itemDistance = 0;
    public Transform tranCircle;

    /// <summary>
    /// Shared index. ScrollMoved writes the centred card's list index, and OnSelectItem overwrites
    /// it with the item's Earn value as a cannon id, which the buy and select handlers then use.
    /// </summary>
    private int currId;
    public ShopItem currItem;
    /// <summary>
    /// True from the first frame of a drag until the snap has run, so OnEndScroll fires once per
    /// scroll.
    /// </summary>
    private bool isScroll = false;
    private float lastVel;
    private int startHeight;
    private int endHeight;
    private bool isDragging;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }

        SettingWindow();

        btnSelect.onClick.AddListener(BtnSelect_Click);
        btnBuyAds.onClick.AddListener(BtnBuyAds_Click);
        // The free button shares the ad handler, so both buttons go through the reward-ad request.
        btnBuyFree.onClick.AddListener(BtnBuyAds_Click);
        btnBuyGold.onClick.AddListener(BtnBuyGold_Click);

        // Fires on every change of scroll position, including changes from inertia and from the
        // snap coroutine moving content.
        scroll.onValueChanged.AddListener(ScrollMoved);
    }

    void Start()
    {
        startHeight = (int)(GSetting.ScreenHeight / 2 + 20 - 200);
        endHeight = (int)(GSetting.ScreenHeight / 2 + 20 + 200);
    }

    // Update is called once per frame
    void Update()
    {
        // Scroll tracking only runs while the window is shown.
        if (window.gameObject.activeSelf)
        {
            if (isDragging)
            {
                if (!isScroll)
                {
                    isScroll = true;
                }
            }
            else
            {
                if (isScroll)
                {
                    // Snaps once the inertia falls below one card width per second; faster flicks
                    // keep gliding until they slow down.
                    if (Mathf.Abs(scroll.velocity.x) < itemWidth)
                    {
                        isScroll = false;
                        OnEndScroll();
                    }
                }
            }
        }
    }

    void OnEndScroll()
    {
        scroll.StopMovement();
        // Example with 4 cards and itemWidth 250: listWidth minus the screen width is 750, so card
        // 0 is centred at x 375 and card 2 at 375 - 500 = -125.
        float toX = (listWidth - GSetting.ScreenWidth) / 2 - currId * itemWidth;
        MoveToPos(content.transform, Vector3.right * toX, 0.2f);
        // Indexes allItem by list position; OnSelectItem then replaces currId with the cannon id.
        OnSelectItem(allItem[currId]);
        SetScrollScale();
    }

    /// <summary>
    /// Public hooks for drag start and end; Update only treats scrolling as finished while
    /// isDragging is false.
    /// </summary>
    public void StartDrag()
    {
        isDragging = true;
    }

    public void EndDrag()
    {
        isDragging = false;
    }

    /// <summary>
    /// canBack only picks the close icon sprite; the close behaviour itself comes from SettingUI.
    /// </summary>
    public void Init(bool canBack = false)
    {
        if(canBack)
        {
            btnClose.gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_back");
        }
        else
        {
            btnClose.gameObject.GetComponent<Image>().sprite = UISupport.Instance.uiAtlas.GetSprite("icon_go_home");
        }

        LoadShop();

        ShowUI();
    }

    void LoadShop()
    {
        // Rebuilt on every call, in GSetting.ListShopItem order.
        listItem = new List<ShopItem>();
        for (int i = 0; i < GSetting.ListShopItem.Count; i++)
        {
            if(GSetting.ListShopItem[i].EarnType == Currency.CANNON)
            {
                listItem.Add(GSetting.ListShopItem[i]);
            }
        }

        listWidth = itemWidth * (listItem.Count - 1) + GSetting.ScreenWidth;
        content.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, listWidth);
        // Starts with content shifted right by half the extra width, which places card 0 at the
        // screen centre.
        content.transform.SetLocalPosition(new Vector3((listWidth - GSetting.ScreenWidth) / 2, -0, 0));
        Debug.Log(content.transform.localPosition);

        float _x = -(listWidth - GSetting.ScreenWidth) / 2;
        // Cards from an earlier Init are destroyed first, so reopening the shop does not stack
        // duplicates.
        for (int i = 0; i < allItem.Count; i++)
        {
            Destroy(allItem[i].gameObject);
        }

        allItem.Clear();
        for (int i = 0; i < listItem.Count; i++)
        {
            CannonShopObject itemObj = Instantiate(cannonShopPrefab, Vector3.zero, Quaternion.identity);
            CannonShopObject item = itemObj.GetComponent<CannonShopObject>();
            item.transform.SetParent(content.transform);
            item.transform.SetScale(Vector3.one);
            // Cards run left to right from -(listWidth - ScreenWidth) / 2, one itemWidth apart.
            item.transform.SetLocalPosition(new Vector3(_x + i * itemWidth, 0, 0));
            item.itemInfo = listItem[i];
            item.Init();
            allItem.Add(item);
        }

        // Needs at least one cannon entry; with none, allItem[0] throws.
        OnSelectItem(allItem[0]);
    }
    
    void ScrollMoved(Vector2 delta)
    {
        float x = content.localPosition.x;
        // mid equals itemWidth * count / 2, half a card past the offset, so truncation picks the
        // nearest card. With 4 cards mid is 500: at x 375 (card 0 centred), (500 - 375) / 250 =
        // 0.5 gives 0, and at x 125 the result is 1.5, which gives 1.
        float mid = (listWidth - GSetting.ScreenWidth + itemWidth) / 2;
        currId = (int)((mid - x) / itemWidth);
        // Clamped because overscroll past either end yields indexes outside the list.
        if (currId < 0)
        {
            currId = 0;
        }

        if (currId > listItem.Count - 1)
        {
            currId = listItem.Count - 1;
        }
        SetScrollScale();
    }

    void SetScrollScale()
    {
        Vector3 circlePos = tranCircle.position;
        float distance = 0;
        float scale = 1;
        for (int i = 0; i < allItem.Count; i++)
        {
            distance = Vector3.Distance(allItem[i].sprItem.transform.position, circlePos);
            // Cards within 2 world units of tranCircle grow, up to 1.4 at the centre; a distance
            // of 1 gives 1.2, and anything at 2 or beyond stays at 1.
            scale = 1.4f - distance / 5;
            if (scale < 1)
            {
                scale = 1;
            }
            allItem[i].sprItem.transform.SetScale(scale);
        }
    }

    public void OnSelectItem(CannonShopObject item)
    {
        currItem = item.itemInfo;
        // The cannon id comes from the item's Earn field, not from its position in the list.
        int cannonId = (int)item.itemInfo.Earn;
        currId = cannonId;
        JSONObject price = item.itemInfo.Price;
        // Every control is hidden first, so only the branch below decides what is visible.
        btnBuyAds.gameObject.SetActive(false);
        btnBuyFree.gameObject.SetActive(false);
        btnBuyGold.gameObject.SetActive(false);
        btnSelect.gameObject.SetActive(false);
        lbSelected.gameObject.SetActive(false);

        if (!PlayerData.GetUnlockedCannon().Contains(cannonId))
        {
            // An empty price array makes the cannon free: it is unlocked on sight and offered for
            // selection.
            if(item.itemInfo.Price.Count == 0)
            {
                PlayerData.UnlockCannon(cannonId);
                ShowSelect(cannonId);
            }
            else if(item.itemInfo.Price.Count == 1)
            {
                // Enum.Parse throws if priceType is not a Currency name.
                Currency _currency = (Currency)System.Enum.Parse(typeof(Currency), price[0].GetField("priceType").str);
                // A single LEVEL price shows no buy control at all.
                if (_currency == Currency.LEVEL)
                {

                }
                else if (_currency == Currency.ADS)
                {
                    // The ActiveAds remote flag chooses between the ad button and the free button;
                    // both call the same handler.
                    if (RemoteCfg.GetBool(RemoteKey.ActiveAds))
                    {
                        btnBuyAds.gameObject.SetActive(true);
                    }
                    else
                    {
                        btnBuyFree.gameObject.SetActive(true);
                    }
                    btnBuyGold.gameObject.SetActive(false);
                    btnBuyAds.transform.SetLocalPosition(new Vector3(0, -340, 0));
                }
                else
                {
                    btnBuyAds.gameObject.SetActive(false);
                    btnBuyGold.gameObject.SetActive(true);
                    btnBuyGold.transform.SetLocalPosition(new Vector3(0, -340, 0));
                    btnBuyGold.transform.Find("Value").gameObject.GetComponent<Text>().text = price[0].GetField("price").ToString();
                }
            }
            else if(item.itemInfo.Price.Count == 2)
            {
                Currency _currency1 = (Currency)System.Enum.Parse(typeof(Currency), price[0].GetField("priceType").str);
                Currency _currency2 = (Currency)System.Enum.Parse(typeof(Currency), price[1].GetField("priceType").str);

                // With two prices where one is LEVEL, the other entry decides between the ad and
                // gold controls; any other pairing, such as two LEVEL entries, shows nothing.
                if(_currency1 == Currency.LEVEL || _currency2 == Currency.LEVEL)
                {
                    if(_currency1 == Currency.ADS || _currency2 == Currency.ADS)
                    {
                        if (RemoteCfg.GetBool(RemoteKey.ActiveAds))
                        {
                            btnBuyAds.gameObject.SetActive(true);
                        }
                        else
                        {
                            btnBuyFree.gameObject.SetActive(true);
                        }
                        btnBuyAds.transform.SetLocalPosition(new Vector3(0, -340, 0));
                    }
                    else if(_currency1 == Currency.GOLD || _currency2 == Currency.GOLD)
                    {
                        btnBuyGold.gameObject.SetActive(true);
                        btnBuyGold.transform.SetLocalPosition(new Vector3(0, -340, 0));
                        if (_currency1 == Currency.GOLD)
                        {
                            btnBuyGold.transform.Find("Value").gameObject.GetComponent<Text>().text = price[0].GetField("price").ToString();
                        }
                        else
                        {
                            btnBuyGold.transform.Find("Value").gameObject.GetComponent<Text>().text = price[1].GetField("price").ToString();
                        }
                    }
                }
                else
                {
                    // Two prices without LEVEL show the ad and gold buttons stacked at different
                    // heights.
                    if (RemoteCfg.GetBool(RemoteKey.ActiveAds))
                    {
                        btnBuyAds.gameObject.SetActive(true);
                    }
                    else
                    {
                        btnBuyFree.gameObject.SetActive(true);
                    }
                    btnBuyGold.gameObject.SetActive(true);
                    btnBuyAds.transform.SetLocalPosition(new Vector3(0, -420, 0));
                    btnBuyGold.transform.SetLocalPosition(new Vector3(0, -260, 0));

                    // If the first entry is ADS the gold price is read from the second entry,
                    // otherwise from the first.
                    if (_currency1 == Currency.ADS)
                    {
                        btnBuyGold.transform.Find("Value").gameObject.GetComponent<Text>().text = price[1].GetField("price").ToString();
                    }
                    else
                    {
                        btnBuyGold.transform.Find("Value").gameObject.GetComponent<Text>().text = price[0].GetField("price").ToString();
                    }
                }
            }
        }
        else
        {
            // Already unlocked, so only the select button or the selected label appears.
            ShowSelect(cannonId);
        }
    }

    void ShowSelect(int id)
    {
        // Shows the selected label when this cannon is already equipped, otherwise the select
        // button.
        if (PlayerData.GetCurrentCannon() != id)
        {
            btnSelect.gameObject.SetActive(true);
        }
        else
        {
            lbSelected.gameObject.SetActive(true);
        }
    }

    void BtnSelect_Click()
    {
        // Equips whatever currId holds at click time; a GameController, when one exists, is told
        // as well.
        PlayerData.SetCurrentCannon(currId);
        btnSelect.gameObject.SetActive(false);
        lbSelected.gameObject.SetActive(true);

        if (GameController.Instance)
        {
            GameController.Instance.ChangeCannon(currId);
        }
    }

    void BtnBuyGold_Click()
    {
        int gold = 0;
        // The last GOLD entry sets the cost; with no GOLD entry the cost stays 0 and the purchase
        // goes through for nothing.
        for(int i = 0; i < currItem.Price.Count; i++)
        {
            Currency _currency = (Currency)System.Enum.Parse(typeof(Currency), currItem.Price[i].GetField("priceType").str);
            if (_currency == Currency.GOLD)
            {
                gold = (int)currItem.Price[i].GetField("price").f;
            }
        }

        // Gold is deducted and the cannon unlocked only when the balance covers the cost;
        // otherwise a popup is shown and nothing changes.
        if (PlayerData.GetGold() >= gold)
        {
            SoundManager.instance.Play(SoundKey.BUY);
            PlayerData.SetGold(PlayerData.GetGold() - gold);
            PlayerData.UnlockCannon(currId);
            btnBuyAds.gameObject.SetActive(false);
            btnBuyFree.gameObject.SetActive(false);
            btnBuyGold.gameObject.SetActive(false);
            btnSelect.gameObject.SetActive(true);
        }
        else
        {
            UISupport.Instance.ShowPopup("NotEnoughGold", 0f);
        }
    }

    void BtnBuyAds_Click()
    {
        // Only requests the ad; unlocking waits for OnAdsDone.
        AdsManager.instance.ShowRewardAds(VIDEOREWARD.BUY_ITEM, null, true);
    }

    public void OnAdsDone()
    {
        // Reports currItem to UISupport, unlocks currId and swaps the buy controls for the select
        // button.
        UISupport.Instance.OnPayItemFinish(currItem);
        PlayerData.UnlockCannon(currId);
        btnBuyAds.gameObject.SetActive(false);
        btnBuyFree.gameObject.SetActive(false);
        btnBuyGold.gameObject.SetActive(false);
        btnSelect.gameObject.SetActive(true);
    }

    public void MoveToPos(Transform trans, Vector3 pos, float timer)
    {
        StartCoroutine(_MoveToPos(trans, pos, timer));
    }

    /// <summary>
    /// Lerps from the starting local position over timer seconds, and the final assignment lands
    /// exactly on pos; a timer of 0 or less jumps straight there. With 0.2 s at 60 fps it takes
    /// about 12 frames.
    /// </summary>
    IEnumerator _MoveToPos(Transform trans, Vector3 pos, float timer)
    {
        Vector3 oldPos = trans.localPosition;
        if (timer > 0)
        {
            float t = 0;
            while (t < 1)
            {
                t += Time.deltaTime / timer;
                trans.SetLocalPosition(Vector3.Lerp(oldPos, pos, t));
                yield return null;
            }
        }
        trans.SetLocalPosition(pos);
    }
}
