/*
 * Provides CancelBox, which destroys the GameObject assigned to Box; Start and Update are empty.
 */
using UnityEngine;

public class CoinDailouge : MonoBehaviour
{
    public GameObject Box;

    private void Start()
    {
    }
    private void Update()
    {
        
    }

    public void CancelBox()
    {
        Destroy(Box);
    }
}
