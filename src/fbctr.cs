using UnityEngine;
using Facebook.Unity;

/// <summary>
/// Facebook controller on an object kept across scenes. UserAccount exists from the start, so the
/// screens can subscribe to its events before anyone signs in. isInit turns true once the player
/// is signed in, with the friends list loaded and the game server told who they are.
/// </summary>
public class fbctr : MonoBehaviour
{
    public static bool isInit = false;
    public static Fbctr.UserAccount UserAccount = new Fbctr.UserAccount();
    private static fbctr instance;

    void Awake()
    {
        // The start screen builds one on every visit; the first one stays.
        if (instance == null)
        {
            DontDestroyOnLoad(gameObject);
            instance = this;
            if (!FB.IsInitialized)
            {
                FB.Init();
            }
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// False until the Facebook SDK is up; the Facebook panels show their offline view until then.
    /// </summary>
    public static bool IsFbCanvas()
    {
        return FB.IsInitialized;
    }
}
