/*
 * Shows a buy control for one item whose PlayerPrefs key is itemName, and hides it once that key
 * reads "Purchased". Awake sets the starting visibility, Start writes BuyingAmount into a TextMesh
 * or UI Text, and BuyingItemClick spends coins through CoinSystem. Every enabled buyer listens to
 * CoinSystem.OnDecreaseAmount, so any purchase makes each one recheck its own key.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinBuyer : MonoBehaviour
{
    public string itemName;
    public int BuyingAmount;
    [SerializeField]
    GameObject TextObject;
    [SerializeField]
    GameObject CoinBuyingUI;
    bool isLog = GameManager.Instance.islog;
    #region  Subscribe The  event
    private void OnEnable()
    {
        CoinSystem.OnDecreaseAmount += CoinSystem_OnDecreaseAmount;
    }

    /// <summary>
    /// Runs for every enabled buyer on every purchase, not only the one clicked; only a buyer whose
    /// key now reads "Purchased" hides its UI.
    /// </summary>
    void CoinSystem_OnDecreaseAmount()
    {
        if (PlayerPrefs.GetString(itemName, "sellitem") == "Purchased")
        {
            CoinBuyingUI.SetActive(false);
            if (isLog)
            {
                Debug.Log("Change Effect from buyer at decrease ");
            }
        }
        else
        {
            if (isLog)
            {
                Debug.Log(itemName + " Item is not purchased ");
            }
        }
    }
    private void OnDisable()
    {
        CoinSystem.OnDecreaseAmount -= CoinSystem_OnDecreaseAmount;
    }
    #endregion

    private void Awake()
    {
        // An absent key returns the default "sellitem", so an item never bought shows its buy UI.
        if (PlayerPrefs.GetString(itemName, "sellitem") == "Purchased")
        {
            CoinBuyingUI.SetActive(false);
        }
        else
        {
            CoinBuyingUI.SetActive(true);
        }
    }

    void DisplayCoinsOnObject()
    {
            if (TextObject.GetComponent<TextMesh>())
                TextObject.GetComponent<TextMesh>().text = BuyingAmount.ToString();
            else if (TextObject.GetComponent<Text>())
                TextObject.GetComponent<Text>().text = BuyingAmount.ToString();
    }

    public void BuyingItemClick()
    {
        // TotalCoins is the cached total, refreshed by GetCoin, IncreaseCoin and purchases.
        if (CoinSystem.TotalCoins >= BuyingAmount)
        {
            CoinSystem.DecreaseInAmount(BuyingAmount, itemName);
        }
        else
        {
            // With too few coins nothing is spent and a GoldDailouge prefab is loaded from
            // Resources and spawned; the log shows the shortfall as a negative number, e.g. 40
            // coins against a price of 100 prints -60.
            Instantiate(Resources.Load("GoldDailouge") as GameObject);
            if (isLog)
            {
                Debug.Log("You have less coin " + (CoinSystem.TotalCoins - BuyingAmount));
            }
        }

        
    }
    private void Start()
    {
        DisplayCoinsOnObject();
    }
    private void Update()
    {
    }
}
