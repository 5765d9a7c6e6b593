/*
 * Runs the settings panel as a singleton MonoBehaviour: Awake wires every button to its handler
 * and then hides the panel until Open is called. Open picks a layout mode, syncs the toggle
 * buttons from the audio, notification and highlight managers, and lays out the cloud-save
 * section. The Facebook flow runs through SDK callbacks: a login success triggers a Graph request
 * for name and id, and that callback stores them, refreshes the layout and closes the global
 * blocking overlay. Static change events from the managers keep the toggle buttons in step when a
 * setting changes elsewhere.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON;
using Facebook.Unity;
using TMPro;

public class SettingsUIManager : MonoBehaviour 
{
	/// <summary>
	/// Shown in the cloud section while logged out; UpdateCloudOptions clears it on login and
	/// restores it on logout.
	/// </summary>
	private const string Facebook_Info_Text = "Use Facebook to back up your data and play on multiple devices!";

    //General
    public GameObject disablerLoader;

	//Text Fields
	public TextMeshProUGUI textTitle;
	public TextMeshProUGUI textVersion;
	public TextMeshProUGUI textFacebookInfo;
	public TextMeshProUGUI textLoggedInAs;
	public TextMeshProUGUI textFacebookName;

    //Buttons (Standard)
    public EpicButton btnClose;
    public EpicButtonMusic btnMusic;
    public EpicButtonSound btnSound;
    public EpicButtonNotifications btnNotifications;
    public EpicButtonRecordHighlight btnRecordHighlight;
    public EpicButton btnSystemInfo;
    public EpicButton btnHelpFAQ;
    public EpicButton btnContactSupport;
	public EpicButton btnRate;
	public EpicButton btnNews;
    public EpicButton btnOtherGames;
    public EpicButton btnSaveGame;
    public EpicButton btnLoadGame;
    public EpicButton btnFacebookLogin;
    public EpicButton btnFacebookLogout;

    public GameObject panelCloud;

    public enum OpenMode
    {
        GameHub,
        Battle
    }

	//Facebook Stuff
	string _facebookName;
	string _facebookId;

	/// <summary>
	/// Set by Open and read by UpdateCloudOptions to decide whether the cloud controls appear at
	/// all.
	/// </summary>
	OpenMode _currentOpenMode;

	bool _initialized = false;

	/// <summary>
	/// Whichever instance ran Awake last is the one returned.
	/// </summary>
	static SettingsUIManager _instance;

	public static SettingsUIManager instance
	{
		get
		{
			return _instance;
		}
	}

	void Awake()
	{
		_instance = this;

        // Subscriptions happen before the Close call below, so handlers are attached even though
        // the panel starts hidden.
        btnClose.onClick += ClickClose;
        btnMusic.onClick += ClickMusic;
        btnSound.onClick += ClickSound;
        btnNotifications.onClick += ClickNotifications;
        btnRecordHighlight.onClick += ClickHighlight;
        btnContactSupport.onClick += ClickContactSupport;
		btnRate.onClick += ClickRate;
        btnHelpFAQ.onClick += ClickHelpFAQ;
		btnNews.onClick += ClickNews;
        btnSystemInfo.onClick += ClickSystemInfo;
        btnOtherGames.onClick += ClickOtherGames;
        btnLoadGame.onClick += ClickLoadGame;
        btnSaveGame.onClick += ClickSaveGame;
        btnFacebookLogin.onClick += ClickFacebookLogin;
        btnFacebookLogout.onClick += ClickFacebookLogout;

        // These static events update the button visuals when a setting changes outside this panel.
        AudioManager.onMusicEnabledChange += HandleEvent_AudioManager_MusicEnabledChange;
        AudioManager.onSoundEnabledChange += HandleEvent_AudioManager_SoundEnabledChange;
        NotificationManager.onNotificationSettingChange += HandleEvent_Notification_SettingChange;
        EveryplayManager.onHighlightSettingChange += HandleEvent_Everyplay_SettingChange;

        Close();
	}

    void Start()
    {
        textVersion.text = "Version " + GameManager.Version_String + " Build " + GameManager.Build_Version;
        textFacebookInfo.text = Facebook_Info_Text;
		textLoggedInAs.text = string.Empty;
		textFacebookName.text = string.Empty;
    }

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape closes the panel only when no confirm, shop, blocking or notification overlay
            // is active, so those layers handle Escape first.
            if(!ConfirmUIManager.instance.gameObject.activeInHierarchy && !ShopUIManager.instance.gameObject.activeInHierarchy 
                && !DisablerGlobalUIManager.instance.gameObject.activeInHierarchy && !NotificationUIManager.instance.gameObject.activeInHierarchy)
            {
                Close();
            }
        }
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);
        disablerLoader.SetActive(true);

        // An active beasts UI means the hub is showing; anything else is treated as battle, which
        // hides the cloud controls.
        _currentOpenMode = BeastsUIManager.instance.gameObject.activeInHierarchy ? OpenMode.GameHub : OpenMode.Battle;

        // alternateState is the inverse of each setting, so a disabled sound shows the alternate
        // look.
        btnSound.alternateState = !AudioManager.instance.isSoundEnabled;
        btnMusic.alternateState = !AudioManager.instance.isMusicEnabled;
        btnNotifications.alternateState = !NotificationManager.instance.areNotificationsOn;
        btnRecordHighlight.alternateState = !EveryplayManager.instance.areHighlightsEnabled;

        UpdateCloudOptions();

        // Name and id are fetched lazily, once per session unless the name stays empty.
        if (FB.IsLoggedIn && string.IsNullOrEmpty(_facebookName))
        {
            GetFacebookInfo();
        }

		if(!_initialized)
		{
			_initialized = true;
		}
    }

    void ClickClose(EpicButton btn)
    {
        Close();
    }

    void ClickHelpFAQ(EpicButton btn)
    {
        Application.OpenURL("http://game.example/help/");
    }
    /// <summary>
    /// Subject and body are percent-escaped so spaces and newlines survive in the mailto link; the
    /// address is used unescaped.
    /// </summary>
    void ClickContactSupport(EpicButton btn)
    {
        string to = "support@game.example";
        string subject = EscapeString("BioBeasts Support");
        string body = "Please explain the issue you're having in detail below\n\n" + GetSystemInfo()+ "\n\nPlease explain the issue you're having in detail below\n----------------------------------------\n\nYour message...";
        string ebody = EscapeString(body);

        Application.OpenURL("mailto:" + to + "?subject=" + subject + "&body=" + ebody);
    }
    void ClickOtherGames(EpicButton btn)
    {
        Application.OpenURL("http://www.studio.example");
    }

	void ClickRate(EpicButton btn)
	{
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.game");
	}

	void ClickNews(EpicButton btn)
	{
		Application.OpenURL("http://game.example/tag/patch-notes/");
	}

	/// <summary>
	/// The coroutine runs on this component, so it stops if the panel is deactivated by Close
	/// before it finishes.
	/// </summary>
	void ClickLoadGame(EpicButton btn)
	{
		StartCoroutine(SaveManager.instance.LoadFromCloudRoutine());
	}

	void ClickSaveGame(EpicButton btn)
	{
		StartCoroutine(SaveManager.instance.SaveToCloudRoutine());
	}

	void ClickFacebookLogin(EpicButton btn)
	{
		// Attempt login
		if (FB.IsInitialized)
		{
			DisablerGlobalUIManager.instance.Open();
			
			// On failure the callback closes the overlay; on success it stays up until the Graph
			// request callback closes it.
			FB.LogInWithReadPermissions(null,FacebookLoginCallback);
		}
	}

	void ClickFacebookLogout(EpicButton btn)
	{
        DisablerGlobalUIManager.instance.Open();

        // Polling starts before LogOut so the overlay is released and the layout refreshed once
        // the SDK reports logged out.
        StartCoroutine(CheckForFacebookLogout());
        
        FB.LogOut();
	}

    void ClickSystemInfo(EpicButton btn)
    {
        string info = GetSystemInfo();

		NotificationUIManager.instance.ShowSimpleNotification(NotificationUIManager.LayoutStyle.Style_SystemInfo,new Layout_SystemInfo_Params(info));
    }

    void ClickMusic(EpicButton btn)
    {
        // isMusicEnabled is the new enabled state; the button shows its inverse.
        bool isMusicEnabled = !AudioManager.instance.isMusicEnabled;

        btnMusic.alternateState = !isMusicEnabled;
        AudioManager.instance.isMusicEnabled = isMusicEnabled;
    }

    void ClickSound(EpicButton btn)
    {
        // Same toggle pattern as music: compute the new state, update the button, then write it to
        // the manager.
        bool isSoundEnabled = !AudioManager.instance.isSoundEnabled;

        btnSound.alternateState = !isSoundEnabled;
        AudioManager.instance.isSoundEnabled = isSoundEnabled;

        // The click sound plays only when sound has just been turned on, since playing it while
        // muting would be pointless.
        if (isSoundEnabled)
        {
            AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.StandardClick);
        }
    }

    void ClickNotifications(EpicButton btn)
    {
        bool areNotificationsOn = !NotificationManager.instance.areNotificationsOn;

        btnNotifications.alternateState = !areNotificationsOn;
        NotificationManager.instance.areNotificationsOn = areNotificationsOn;
    }

    void ClickHighlight(EpicButton btn)
    {
        bool areHighlightsEnabled = !EveryplayManager.instance.areHighlightsEnabled;

        btnRecordHighlight.alternateState = !areHighlightsEnabled;
        EveryplayManager.instance.areHighlightsEnabled = areHighlightsEnabled;
    }

    void HandleEvent_AudioManager_SoundEnabledChange(bool isEnabled)
    {
        btnSound.alternateState = !isEnabled;
    }

    void HandleEvent_AudioManager_MusicEnabledChange(bool isEnabled)
    {
        btnMusic.alternateState = !isEnabled;
    }

    void HandleEvent_Notification_SettingChange(bool areNotificationsOn)
    {
        btnNotifications.alternateState = !areNotificationsOn;
    }

    void HandleEvent_Everyplay_SettingChange(bool areHighlightsOn)
    {
        btnRecordHighlight.alternateState = !areHighlightsOn;
    }

    void UpdateCloudOptions()
    {
		// If the SDK is not initialized all three stay false, so both login buttons are hidden and
		// save/load show but cannot be pressed.
		bool loginButton = false;
		bool logoutButton = false;
		bool validFacebook = false;
		
		if(FB.IsInitialized)
		{
			validFacebook = FB.IsLoggedIn;
			loginButton = !FB.IsLoggedIn;
			logoutButton = FB.IsLoggedIn;
		}

        switch(_currentOpenMode)
        {
            case OpenMode.GameHub:
                textFacebookInfo.gameObject.SetActive(true);
                btnFacebookLogin.gameObject.SetActive(loginButton);
                btnFacebookLogout.gameObject.SetActive(logoutButton);
                btnSaveGame.gameObject.SetActive(true);
			    btnLoadGame.gameObject.SetActive(true);
                panelCloud.SetActive(true);

                // Cloud save and load need a logged-in Facebook session.
                btnSaveGame.interactable = validFacebook;
                btnLoadGame.interactable = validFacebook;
			
			    // Logged in swaps the info text for the stored name, which stays empty until the
			    // Graph request has returned.
			    if(FB.IsLoggedIn)
			    {
				    Debug.Log("Logged in");
				    textLoggedInAs.text = "Logged in to Facebook as";
				    textFacebookName.text = _facebookName;
				    textFacebookInfo.text = string.Empty;
			    }
			    else
			    {
				    Debug.Log("Logged Out");
				    textLoggedInAs.text = string.Empty;
				    textFacebookName.text = string.Empty;
				    textFacebookInfo.text =  Facebook_Info_Text;
			    }
			    break;

            case OpenMode.Battle:
                textFacebookInfo.gameObject.SetActive(false);
                btnFacebookLogin.gameObject.SetActive(false);
                btnFacebookLogout.gameObject.SetActive(false);
                btnSaveGame.gameObject.SetActive(false);
			    btnLoadGame.gameObject.SetActive(false);
                panelCloud.SetActive(false);
                break;
        }
    }

    string EscapeString(string url)
    {
        // EscapeURL turns spaces into '+', which mail clients show literally; e.g. "BioBeasts
        // Support" becomes "BioBeasts+Support" and then "BioBeasts%20Support". A literal '+' is
        // already escaped to %2B first, so the replace leaves it alone.
        return WWW.EscapeURL(url).Replace("+", "%20");
    }

    string GetSystemInfo()
    {
        // Blocks are separated by a blank line: version, device and OS, CPU and memory, GPU, NPOT,
        // then Everyplay status.
        string retVal = string.Empty;

        retVal += "Game Version: " + GameManager.Version_String + " Build " + GameManager.Build_Version + "\n\n";

        retVal += "Device: " + SystemInfo.deviceModel + "\n";

        retVal += "OS: " + SystemInfo.operatingSystem + "\n\n";

        retVal += "CPU: " + SystemInfo.processorType + "\n";
        retVal += "System Memory: " + SystemInfo.systemMemorySize + "\n\n";

        retVal += "GPU: " + SystemInfo.graphicsDeviceName + "\n";
        retVal += "GPU Version: " + SystemInfo.graphicsDeviceVersion + "\n";
        retVal += "GPU Vendor: " + SystemInfo.graphicsDeviceVendor + "\n";
        retVal += "GPU Memory: " + SystemInfo.graphicsMemorySize + "\n";
        retVal += "Max Texture: " + SystemInfo.maxTextureSize + "\n";

        retVal += "NPOT Support: " + SystemInfo.npotSupport + "\n\n";

        retVal += "Everyplay Supported: " + Everyplay.IsSupported() + "\n";
        retVal += "Recording Supported: " + Everyplay.IsRecordingSupported() + "\n";
        retVal += "Ready to record: " + Everyplay.IsReadyForRecording() + "\n\n";

		// If the id has not been fetched yet, concatenating a null string yields just the label.
		retVal += FB.IsLoggedIn ? "Facebook ID: " + _facebookId : string.Empty;

        return retVal;
    }

	IEnumerator CheckForFacebookLogout()
	{
		// Checks once per frame until the SDK reports the session ended.
		while(FB.IsLoggedIn)
		{
			yield return null;
		}
		
		UpdateCloudOptions();
		DisablerGlobalUIManager.instance.Close();
	}

	void FacebookLoginCallback(ILoginResult result)
	{
		// The login state is read from the SDK rather than from the result object.
		if (FB.IsLoggedIn)
		{
			UpdateCloudOptions();
			GetFacebookInfo();
		}
		else
		{
			// The login button stays visible, so the user can retry.
			NotificationUIManager.instance.ShowTitleDescNotification("Error", "Facebook login failed. Please try again later.", Layout_TitleDesc.BackgroundStyle.Error);
			DisablerGlobalUIManager.instance.Close();
		}
	}

	void GetFacebookInfo()
	{
		// Only the id and first name are requested, which is all this panel stores.
		var query = "/me?fields=id,first_name";
		FB.API(query, HttpMethod.GET, FacebookGetNameCallback);
	}

	void FacebookGetNameCallback(IGraphResult result)
	{
		// Checking login again drops a response that arrives after a logout.
		if (result.Error == null && FB.IsLoggedIn)
		{
			// MiniJSON returns a dictionary for a JSON object; anything else casts to null and
			// leaves the cached fields unchanged.
			var dict = Json.Deserialize(result.RawResult) as IDictionary;
			if(dict != null)
			{
				_facebookName = dict["first_name"].ToString();
				_facebookId = dict["id"].ToString();

				UpdateCloudOptions();
			}
		}

		// Runs on both success and failure, releasing the overlay opened by the login click.
		DisablerGlobalUIManager.instance.Close();
	}
}
