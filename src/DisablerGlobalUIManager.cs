/*
 * Singleton panel that hides itself in Awake; afterwards only Open and Close change its
 * visibility, by toggling its GameObject.
 */
using UnityEngine;

public class DisablerGlobalUIManager : MonoBehaviour
{
    private static DisablerGlobalUIManager _instance;
    public static DisablerGlobalUIManager instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;

        Close();
    }

    public void Open()
    {
        gameObject.SetActive(true);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }
}
