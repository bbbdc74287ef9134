/*
 * Waits 1.5 seconds, then tweens this object to MovePosition over one second while shrinking it to
 * zero, and destroys it as both tweens end.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinMove : MonoBehaviour
{

    public Vector3 MovePosition;
    // Start is called before the first frame update
    IEnumerator Start()
    {
        yield return new WaitForSeconds(1.5f);
        gameObject.transform.DOLocalMove(MovePosition, 1f).SetEase(Ease.OutSine);
        gameObject.transform.DOScale(Vector3.zero, 0.2f).SetEase(Ease.InBack).SetDelay(0.8f);
        // The one-second wait matches the move length and the scale tween's 0.8 s delay plus 0.2
        // s.
        yield return new WaitForSeconds(1f);
        Destroy(gameObject);
    }
}
