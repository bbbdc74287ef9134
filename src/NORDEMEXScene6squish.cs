/*
 * Runs the squish-ball scene. SquishBallSelection fills Ball1, Ball2 and Spot from three ImageSets
 * by a 1-based number, and ScissorCalling clears isSquish, which enables SquishBallDown,
 * SquishBallUp and the touch handling in Update. Dragging the Scissor into a target area sets
 * isSquish again and starts ScissorAnimation, which snips, flattens the ball, shows Back and
 * Replay and ends in Blast, adding 100 coins. isSquish starts true in Start, so input is ignored
 * until ScissorCalling runs.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NORDEMEXScene6Squish : MonoBehaviour
{
    #region GLOBLE VARIABLE
    Vector3 Pos;
    bool isSquish;
    public ImageSet ballsImage, ballSquishImage,ballCutSquishImage;
    public Sprite[] ScissorImages;
    public GameObject PanelBtn;
    public Sprite[] PaneBarBtnImage;
    bool barOnOff;
    public GameObject CoinPreFab;
    GameObject genInstance;
    public AudioClip[] mySceneSoundClip; /* 0 = SquishAud | 1 = ColorChangeFinision
                                            2 = CutAud3 | 3 = CutAud1*/
    #endregion

    #region UNITY CALLBACKS
    void Start()
    {
        PanelBarInOut();
        isSquish = true;
        Debug.Log("isSquish " + isSquish);
        // Paired with the removal in OnDestroy, since the static event would otherwise keep
        // calling this object after the scene unloads.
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
        if (isSquish == false)
        {
            Debug.Log("isSquish " + isSquish);

            // Touch handling runs only while two or more touches are down, and every touch in that
            // frame is tested.
            if (Input.touchCount > 1)
            {
                foreach (Touch touch in Input.touches)
                {
                    // The hit test uses 3D physics, so the Scissor needs a 3D collider within 100
                    // units for Raycast to find it.
                    Ray touchRay = Camera.main.ScreenPointToRay(touch.position);
                    RaycastHit hit;

                    // The world position comes from the touch this loop is handling.
                    Pos = Camera.main.ScreenToWorldPoint(touch.position);
                    // z is fixed at -2 so the dragged scissor keeps the same depth as its reset
                    // position in the Ended case.
                    Pos.z = -2;
                    Collider2D m_Hit = Physics2D.OverlapPoint(new Vector2(Pos.x, Pos.y));
                    if (Physics.Raycast(touchRay, out hit, 100f))
                    {
                        switch (touch.phase)
                        {
                            case TouchPhase.Began:
                                if (hit.collider.name == "Scissor")
                                {
                                    Debug.Log("Here is the name " + hit.collider.name);
                                    // Pausing stops the scissor's pulse and move tweens from
                                    // SquishBallDown so they don't pull against the drag.
                                    GameObject.Find("Scissor").transform.DOPause();
                                }
                                break;
                            case TouchPhase.Moved:
                                if (hit.collider.name.Equals("Scissor"))
                                {
                                    hit.collider.gameObject.transform.position = Pos;
                                    // The drop area is tested in local coordinates after the world
                                    // move: local x between -4 and 0 and y between -2 and 0, all
                                    // exclusive. A drop at local (-2, -1) snaps the scissor to
                                    // world (-2.5, -0.3), sets isSquish so Update ignores touches
                                    // from the next frame on, and starts the cut.
                                    if (hit.transform.localPosition.x > -4f)
                                    {
                                        if (hit.transform.localPosition.x < 0f)
                                        {
                                            if (hit.transform.localPosition.y > -2f)
                                            {
                                                if (hit.transform.localPosition.y < 0f)
                                                {
                                                    Debug.Log("In Area");
                                                    hit.collider.gameObject.transform.position = new Vector2(-2.5f, -0.3f);
                                                    isSquish = true;
                                                    StartCoroutine(ScissorAnimation());
                                                }
                                            }
                                        }
                                    }
                                }
                                break;
                            case TouchPhase.Ended:
                                if (hit.collider.name.Equals("Scissor"))
                                {
                                    // Lifting the finger before reaching the area sends the
                                    // scissor back to world (-1, 3, -2).
                                    hit.collider.gameObject.transform.position = new Vector3(-1,3,-2);
                                }
                                break;
                        }
                    }
                }
            }
        }
    }

    void OnDestroy()
    {
        CoinSystem.OnIncreaseAmount -= CoinSystem_OnIncreaseAmount;
    }

    /// <summary>
    /// Reaching Blast takes 2.1 s: 0.5 s before the closed sprite [1] and cut sound, three 0.2 s
    /// steps of open, closed, open as Spot grows and the scissor moves off, then two 0.5 s steps
    /// that fade Ball2, halve Ball1's height and bring in Back and Replay.
    /// </summary>
    IEnumerator ScissorAnimation()
    {
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("Scissor").GetComponent<SpriteRenderer>().sprite = ScissorImages[1];
        SoundManager.PlaySfxClip(mySceneSoundClip[3]);

        yield return new WaitForSeconds(0.2f);
        GameObject.Find("Scissor").GetComponent<SpriteRenderer>().sprite = ScissorImages[0];
        yield return new WaitForSeconds(0.2f);
        GameObject.Find("Scissor").GetComponent<SpriteRenderer>().sprite = ScissorImages[1];

        yield return new WaitForSeconds(0.2f);

        GameObject.Find("Spot").transform.DOScale(1f, 1f);
        GameObject.Find("Scissor").GetComponent<SpriteRenderer>().sprite = ScissorImages[0];
        GameObject.Find("Scissor").transform.DOLocalMove(new Vector3(-10f, 0), 1f).SetEase(Ease.Linear);

        yield return new WaitForSeconds(0.5f);

        GameObject.Find("Ball2").GetComponent<SpriteRenderer>().DOFade(0f, 0.5f).SetEase(Ease.Linear);
        GameObject.Find("Ball1").transform.DOScaleY(0.5f, 0.5f);
        yield return new WaitForSeconds(0.5f);
        GameObject.Find("Back").transform.DOLocalMoveY(-1, 1).SetEase(Ease.Linear);
        GameObject.Find("Replay").transform.DOLocalMoveY(-1, 1).SetEase(Ease.Linear);

        Blast();
    }

    /// <summary>
    /// Acts only after ScissorCalling has cleared isSquish and before a cut sets it again. Fades
    /// the squished Ball2 in over 1 s and brings the scissor to local (0, 3.7); its pulse is eight
    /// 0.2 s yoyo loops after a 1 s delay, 1.6 s ending at the original scale.
    /// </summary>
    void SquishBallDown()
    {
        if (isSquish == false)
        {
            GameObject.Find("Ball2").GetComponent<SpriteRenderer>().DOFade(1f, 1f).SetEase(Ease.Linear);
            SoundManager.PlaySfxClip(mySceneSoundClip[0]);

            GameObject.Find("Scissor").transform.DOScale(0.8f, 0.2f).SetLoops(8, LoopType.Yoyo).SetDelay(1f);
            GameObject.Find("Scissor").transform.DOLocalMove(new Vector3(0, 3.7f, 0f), 0.5f).SetEase(Ease.Linear);
            GameObject.Find("Hint").transform.DOLocalMoveX(12, 1f).SetEase(Ease.Linear);
        }
    }

    void SquishBallUp()
    {
        if (isSquish == false)
        {
            // Pausing first stops any fade-in still running from SquishBallDown, so the 0.5 s
            // fade-out starts from the current alpha.
            GameObject.Find("Ball2").GetComponent<SpriteRenderer>().DOPause();
            GameObject.Find("Ball2").GetComponent<SpriteRenderer>().DOFade(0f, 0.5f).SetEase(Ease.Linear);
        }
    }
    #endregion

    #region FUNCTIONS DEFINATION


    public void SquishBallSelection(int num)
    {
        // num is 1-based: 1 picks element 0 of each ImageSet.
        GameObject.Find("Ball1").GetComponent<SpriteRenderer>().sprite = ballsImage.Images[num-1];
        GameObject.Find("Ball2").GetComponent<SpriteRenderer>().sprite = ballSquishImage.Images[num-1];
        GameObject.Find("Spot").GetComponent<SpriteRenderer>().sprite = ballCutSquishImage.Images[num-1];
        GameObject.Find("Ball1").transform.DOLocalJump(Vector3.zero, 2, 1, 0.8f).SetEase(Ease.Linear);
        GameObject.Find("NextActive").transform.DOLocalMove(new Vector3(-1, 2.5f, 0), 1).SetEase(Ease.Linear);
        SoundManager.PlaySfxClip(mySceneSoundClip[1]);
    }

    void ScissorCalling()
    {
        GameObject.Find("NextActive").transform.DOLocalMove(new Vector3(11, 2.5f, 0), 1).SetEase(Ease.Linear);
        // Clearing isSquish here is what unlocks touch input and the two squish methods.
        isSquish = false;
        ActiveBarturnOff();
        GameObject.Find("Hint").transform.DOLocalMove(Vector3.zero, 1f).SetEase(Ease.Linear);
    }
    #endregion



    #region PANEL ON OFF
    public void PanelBarInOut()
    {
        // Same toggle as the press scene: the first call, from Start, rewinds and plays "Bar2",
        // and the next plays "Bar1".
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
        // Hides the panel button without changing barOnOff.
        PanelBtn.SetActive(false);
    }
    #endregion

    #region
    void Blast()
    {
        for (int i = 0; i < 5; i++)
        {
            // Five coins start at world origin under CoinSet and jump to random local points, x in
            // -3..3 and y in -2..-1; the 100-coin increase then raises OnIncreaseAmount, reaching
            // this class's handler and any subscribed coin display.
            genInstance = Instantiate(CoinPreFab, Vector2.zero, Quaternion.identity, GameObject.Find("CoinSet").transform);
            genInstance.transform.localScale = new Vector2(0.5f, 0.5f);
            genInstance.transform.DOLocalJump(new Vector3(Random.Range(-3f, 3f), Random.Range(-2f, -1f)), 2, 1, 0.8f).SetEase(Ease.OutBounce);

        }
        Debug.Log("Blast call");
        CoinSystem.IncreaseCoin(100);
    }
    #endregion
    void BackToSelection()
    {
        SceneManager.LoadScene("NORDEMEXScene2");
    }
    void ReplayTheGame()
    {
        // Reloads the active scene by name, which restarts the squish from Start with isSquish
        // true.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }
}
