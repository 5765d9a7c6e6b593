/*
 * Initializes the Facebook SDK at startup, or logs an app activation if it is already initialized,
 * and repeats this when the app resumes after a pause.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookManager : MonoBehaviour {
	private static FacebookManager _instance;
	public static FacebookManager instance
	{
		get { return _instance; }
	}
	
	private bool _paused;

	private void Awake()
    {
		_instance = this;
		
        if (!FB.IsInitialized)
        {
			FB.Init(InitCallback);
		}
        else
        {
            FB.ActivateApp();
        }
    }
	
	void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            _paused = true;
        }
        else if (_paused == true)
        {
			// Only a resume that follows a recorded pause triggers activation.
			_paused = false;
            if (FB.IsInitialized)
            {
				FB.ActivateApp();
			}
            else
            {
                FB.Init(InitCallback);
			}
		}
	}

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
}
