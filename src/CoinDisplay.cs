/*
 * Keeps a TextMesh on this object showing the coin total. A purchase event rewrites the text at
 * once and plays the particle system on the object named "CoinDrop". An increase event starts
 * CountTo, which counts up from the old total that CoinSystem.IncreaseCoin stores before raising
 * the event.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinDisplay : MonoBehaviour
{
    #region  Subscribe The  event
    bool isLog = GameManager.Instance.islog;
    public float duration = 1.0f;
    private void OnEnable()
    {
        CoinSystem.OnDecreaseAmount += CoinSystem_OnDecreaseAmount;
        CoinSystem.OnIncreaseAmount += CoinSystem_OnIncreaseAmount;

    }

    void CoinSystem_OnDecreaseAmount()
    {
        gameObject.GetComponent<TextMesh>().text = CoinSystem.GetCoin().ToString();
        GameObject.Find("CoinDrop").GetComponent<ParticleSystem>().Play();
        if (isLog)
        {
            Debug.Log("Decrease amount Change Effect from coin display");
        }

    }
    void CoinSystem_OnIncreaseAmount()
    {
        StartCoroutine(CountTo());

        if (isLog)
        {
            Debug.Log("Amount  Increase from coin display");
        }
    }

    private void OnDisable()
    {
        CoinSystem.OnDecreaseAmount -= CoinSystem_OnDecreaseAmount;
        CoinSystem.OnIncreaseAmount-= CoinSystem_OnIncreaseAmount;

    }
    #endregion

    void Start()
    {
        gameObject.GetComponent<TextMesh>().text = CoinSystem.GetCoin().ToString();
    }

    /// <summary>
    /// Lerps from the currently shown score, not the starting one, so the count eases out: old 200
    /// plus 100 shows 200, then 210, then 228, and so on. timer grows by 0.1 per frame rather than
    /// by elapsed time, so with duration 1 the loop lasts about eleven frames at any frame rate.
    /// </summary>
    IEnumerator CountTo()
    {
        int score = CoinSystem.GetOldCoin();
        int target = CoinSystem.GetAdditionalCoin();
        int TargetScore = score + target;
        Debug.Log("progress , score " +score +" : target "+target);
        float timer = 0.0f;
        while (timer <= duration)
        {
            var progress = timer / duration;
            score = (int)Mathf.Lerp(score, TargetScore, progress);
            gameObject.GetComponent<TextMesh>().text = score.ToString();
            yield return null;
            timer += 0.1f;
            
        }
        // Waits another duration, then writes the exact total, which the truncating steps fall short of.
        yield return new WaitForSeconds(duration);
        gameObject.GetComponent<TextMesh>().text = TargetScore.ToString();
    }
}
