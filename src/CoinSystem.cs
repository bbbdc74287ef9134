/*
 * Holds the player's coin balance as static state, persisted under the PlayerPrefs key "TotalCoin"
 * and cached in TotalCoins. IncreaseCoin stores the previous balance and the added amount before
 * raising OnIncreaseAmount, so handlers can read them through GetOldCoin and GetAdditionalCoin.
 * DecreaseInAmount deducts a price, marks the item "Purchased" and raises OnDecreaseAmount.
 */
using UnityEngine;

public class CoinSystem
{
    public delegate void AmountDecreaseEvent();
    public static event AmountDecreaseEvent OnDecreaseAmount;

    public delegate void AmountIncreaseEvent();
    public static event AmountIncreaseEvent OnIncreaseAmount;



    public static int TotalCoins;
    public static int OldCoins;
    public static int AdditionCoin;
    static bool isLog = GameManager.Instance.islog;
    public static int GetCoin()
    {
        if (isLog)
        {
            Debug.Log("Get coing from Get Coin Method ");
        }

        // A missing key reads as 0, so a new player starts with no coins.
        return TotalCoins = PlayerPrefs.GetInt("TotalCoin");
    }

    public static void IncreaseCoin(int addValue)
    {
        SetOldCoin(PlayerPrefs.GetInt("TotalCoin"));
        SetAdditionalCoin(addValue);
        PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin") + addValue);
        TotalCoins = PlayerPrefs.GetInt("TotalCoin");
        if (isLog)
        {
            Debug.Log("Total coin "+OldCoins +" : Add Value "+addValue);
        }
        // Both events are invoked directly, so at least one handler must be subscribed when they
        // fire; with none the call throws NullReferenceException.
        OnIncreaseAmount();
    }
    static void SetOldCoin(int coin)
    {
        OldCoins = coin;
    }
    static void SetAdditionalCoin(int coin)
    {
        AdditionCoin = coin;
    }

    public static int GetOldCoin()
    {
        if (isLog)
        {
            Debug.Log("Get coing from Get old Coin Method ");
        }
        return OldCoins;
    }
    public static int GetAdditionalCoin()
    {
        if (isLog)
        {
            
            Debug.Log("Get coing from Get Additional Coin Method ");
        }
        return AdditionCoin;
    }
    public static void DecreaseInAmount(int amount, string itemName)
    {
        // The check uses the cached TotalCoins, not the stored value, so the cache must be current
        // before a purchase.
        if (TotalCoins >= amount)
        {
            PlayerPrefs.SetInt("TotalCoin", PlayerPrefs.GetInt("TotalCoin") - amount);
            TotalCoins = PlayerPrefs.GetInt("TotalCoin");
            if (isLog)
            {
                Debug.Log("Congrats to new item. remaining coins is " + TotalCoins);
            }
            PlayerPrefs.SetString(itemName, "Purchased");
            OnDecreaseAmount(); // Event occurred

        }
        else
        {
            if (isLog)
            {
                Debug.Log("Sorry you have not enough money to buy this item.");
            }

        }

    }

}
