using UnityEngine;

/// <summary>
/// Game-wide settings, kept across scene loads. It must exist before CoinSystem, CoinBuyer or
/// CoinDisplay is first used, since they read Instance.islog when created.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager Instance;
    public bool islog;

    private void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
