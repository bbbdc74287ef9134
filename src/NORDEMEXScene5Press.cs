/*
 * Runs the hydraulic press scene. PressingitemSelection picks a 1-based item and pulses the power
 * button; HydrolicPress then lowers the press over eight seconds while flattening the item. On
 * completion HydrolicBack raises the press, shows the broken sprite, brings in the Back and Replay
 * objects and calls Blast, which scatters five coins and adds 100 coins, raising OnIncreaseAmount
 * back into this class's handler.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NORDEMEXScene5Press : MonoBehaviour
{
    #region Variables
    public Sprite[] PowerBtn;
    bool isItemSelected;
    public GameObject PanelBtn;
    public Sprite[] PaneBarBtnImage;
    bool barOnOff;
    public GameObject CoinPreFab;
    GameObject genInstance;
    public Sprite[] PressItemImages;
    public Sprite[] PressItemBreakImages;
    int ItemNumber;
    public AudioClip[] mySceneSoundClip;
    #endregion

    #region UNITY CALLBACKS
    void Start()
    {
        PanelBarInOut();
        
        // The event is static, so the subscription is removed in OnDestroy; otherwise a reloaded
        // scene would leave the destroyed instance's handler in the list.
        CoinSystem.OnIncreaseAmount += CoinSystem_OnIncreaseAmount;
    }

    void CoinSystem_OnIncreaseAmount()
    {
        SoundManager.PlaySfx("Coin2", 2);
        //Here is the interstitial ad
        AdsHandler.Instance.ShowUnityAd();
    }

    void Update()
    {
            
    }

    void OnDestroy()
    {
        CoinSystem.OnIncreaseAmount -= CoinSystem_OnIncreaseAmount;
    }
    #endregion

    #region FUNCTIONS DEFINATION

    public void HydrolicPress()
    {
        // ItemNumber is 0 until PressingitemSelection runs, and the sprite arrays are indexed by
        // ItemNumber - 1.
        if (isItemSelected)
        {
            GameObject.Find("PowerBtn").GetComponent<cs2dButton>().enabled = false;
            GameObject.Find("Hydrolic").transform.DOLocalMoveY(0f, 8f).SetEase(Ease.Linear)
               .OnUpdate(()=>HydrolicSteps())
               .OnComplete(()=> HydrolicBack());
            // The squash starts 3 s in and lasts 5 s, the widening starts 4 s in and lasts 4 s, so
            // both end at 8 s together with the press.
            GameObject.Find("PressItem").transform.DOScaleY(0.2f,5f).SetDelay(3f).SetEase(Ease.Linear);
            GameObject.Find("PressItem").transform.DOScaleX(1.3f, 4f).SetDelay(4f).SetEase(Ease.Linear);
            GameObject.Find("PowerBtn").GetComponent<SpriteRenderer>().sprite = PowerBtn[1];
            SoundManager.PlaySfxClip(mySceneSoundClip[1]);

            ActiveBarturnOff();
        }
    }

    void HydrolicBack()
    {
        // Pauses the finished downward tween before the 1-second return to 3.67; the item's width
        // goes back to 1 over 0.2 s while its Y scale stays at 0.2.
        GameObject.Find("Hydrolic").transform.DOPause();
        GameObject.Find("Hydrolic").transform.DOLocalMoveY(3.67f, 1f);
        GameObject.Find("PressItem").GetComponent<SpriteRenderer>().sprite = PressItemBreakImages[ItemNumber-1];
        GameObject.Find("Back").transform.DOLocalMoveY(-0.35f,1f).SetEase(Ease.Linear);
        GameObject.Find("Replay").transform.DOLocalMoveY(-0.35f, 1f).SetEase(Ease.Linear);
        GameObject.Find("PressItem").transform.DOScaleX(1f, 0.2f).SetEase(Ease.Linear);
        Blast();
    }

    void HydrolicSteps()
    {
        // Runs on every update of the press tween; Unity's Vector3 equality is approximate, so
        // this sets the unbroken sprite once the press reaches its end point at local zero.
        if (GameObject.Find("Hydrolic").transform.localPosition == Vector3.zero)
        {
            GameObject.Find("PressItem").GetComponent<SpriteRenderer>().sprite = PressItemImages[ItemNumber - 1];
        }
    }
    #endregion

    #region PANEL ON OFF
    public void PanelBarInOut()
    {
        // barOnOff starts false and Start calls this once, so the first call rewinds and plays
        // "Bar2" and later calls alternate with "Bar1".
        switch (barOnOff)
        {
            case false:
                PanelBtn.GetComponent<Image>().sprite = PaneBarBtnImage[0];
                GameObject.Find("Bar").GetComponent<DOTweenAnimation>().DORewind();
                GameObject.Find("Bar").GetComponent<DOTweenAnimation>().DOPlayById("Bar2");
                barOnOff = true;
                Debug.Log("In");
                break;

            case true:

                PanelBtn.GetComponent<Image>().sprite = PaneBarBtnImage[1];
                GameObject.Find("Bar").GetComponent<DOTweenAnimation>().DOPlayById("Bar1");
                barOnOff = false;
                Debug.Log("out");

                break;

        }
    }

    void ActiveBarturnOff()
    {
        GameObject.Find("Bar").GetComponent<DOTweenAnimation>().DOPlayById("Bar1");
        // barOnOff is left unchanged; the panel button is hidden instead.
        PanelBtn.SetActive(false);
    }
    #endregion

    #region
    void Blast()
    {
        for (int i = 0; i < 5; i++)
        {
            genInstance = Instantiate(CoinPreFab, Vector2.zero, Quaternion.identity, GameObject.Find("CoinSet").transform);
            genInstance.transform.localScale = new Vector2(0.5f, 0.5f);
            // Each coin is created at world origin under CoinSet and jumps to a random local point
            // with x from -3 to 3 and y from -2 to -1.
            genInstance.transform.DOLocalJump(new Vector3(Random.Range(-3f, 3f), Random.Range(-2f, -1f)), 2, 1, 0.8f).SetEase(Ease.OutBounce);

        }
        Debug.Log("Blast call");
        CoinSystem.IncreaseCoin(100);
    }
    #endregion
    #region Button Trigger
    public void PressingitemSelection(int num)
    {
        ItemNumber = num;
        GameObject.Find("PressItem").GetComponent<SpriteRenderer>().sprite = PressItemImages[num - 1];
        GameObject.Find("PressItem").transform.DOLocalMoveX(0, 1f).SetEase(Ease.Linear);
        isItemSelected = true;
        // Ten yoyo loops of 0.3 s make five grow-and-shrink pulses over 3 s, ending at the
        // original scale.
        GameObject.Find("PowerBtn").transform.DOScale(1.2f, 0.3f).SetLoops(10, LoopType.Yoyo);
        SoundManager.PlaySfxClip(mySceneSoundClip[2]);
    }
    #endregion
    #region
    void BackToSelection()
    {
        SceneManager.LoadScene("NORDEMEXScene2");
    }
    void ReplayTheGame()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
    #endregion
}
