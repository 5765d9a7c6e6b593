/*
 * Shows the robot with one emotion image and dialog text that the typewriter reveals after a
 * one-frame wait. While the text types out, blockClicks is true, and a blocked click jumps the
 * typewriter to the end. When typing ends, clicks unblock and the continue text appears and starts
 * animating. The continue button closes the notice through NotificationUIManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Layout_PlinkChat : Layout {

    public GameObject plinkPanel;
    public EpicButton btnContinue;
    public TextMeshProUGUI textDetails;
    public TextMeshProUGUI textContinue;
    public Typewriter typewriter;
    public Animator textAnimator;
    public GameObject imageRobot_Neutral;
    public GameObject imageRobot_Excited;
    public GameObject imageRobot_Sad;
    public GameObject imageRobot_Bored;
    public GameObject imageRobot_Angry;
    public GameObject imageRobot_Happy;


    public enum PlinkEmotion {
        Neutral,
        Excited,
        Sad,
        Bored,
        Angry,
        Happy,
    }

    protected override void Awake() {
        base.Awake();

        btnContinue.onClick += ClickContinue;
    }

    private void ClickContinue(EpicButton btn) {
        NotificationUIManager.instance.ClickClose(btn);
    }

    public override void HandleBlockedClick() {
        base.HandleBlockedClick();

        typewriter.JumpToEnd();
    }

    public override void SetupLayoutParams(LayoutParams layoutParams) {
        base.SetupLayoutParams(layoutParams);

        Layout_PlinkChat_Params p = (Layout_PlinkChat_Params)layoutParams;

        RectTransform plinkRect = plinkPanel.GetComponent<RectTransform>();
        // The offset is a fraction of the screen size. For example, (0.1, -0.2) on a 1920x1080
        // screen places the panel at (192, -216).
        plinkRect.anchoredPosition = new Vector2(Screen.width * p.offsetPercentOfScreen.x, Screen.height * p.offsetPercentOfScreen.y);

        // The continue button only responds when tapAnywhereToClose is set.
        btnContinue.interactable = p.tapAnywhereToClose;
        textDetails.text = p.text;
        textContinue.text = p.continueText;
        textContinue.gameObject.SetActive(false);

        // Starts with no characters visible, so the text stays hidden until the typewriter reveals
        // it.
        textDetails.maxVisibleCharacters = 0;

        StartCoroutine(OneFrameTypewriterDelay());

		ShowPlinkEmotion(p.plinkEmotion);
    }

    private IEnumerator OneFrameTypewriterDelay()
    {
        // The flag stays true for the whole typewriter routine; once the routine finishes, clicks
        // are no longer blocked and the continue prompt is shown.
        blockClicks = true;

        yield return null;
        yield return StartCoroutine(typewriter.TextTypewriterRoutine());

        blockClicks = false;

        textContinue.gameObject.SetActive(true);
        textAnimator.SetBool("Play", true);
    }

    /// <summary>
    /// Hides all six robot images, then shows the one matching the emotion; a value outside the
    /// enum leaves them all hidden.
    /// </summary>
    private void ShowPlinkEmotion(PlinkEmotion emotion) {
		imageRobot_Neutral.SetActive(false);
		imageRobot_Excited.SetActive(false);
		imageRobot_Sad.SetActive(false);
		imageRobot_Bored.SetActive(false);
		imageRobot_Angry.SetActive(false);
        imageRobot_Happy.SetActive(false);

        switch (emotion) {
            case PlinkEmotion.Neutral:  imageRobot_Neutral.SetActive(true); break;
            case PlinkEmotion.Excited:  imageRobot_Excited.SetActive(true); break;
            case PlinkEmotion.Sad:      imageRobot_Sad.SetActive(true); break;
            case PlinkEmotion.Bored:    imageRobot_Bored.SetActive(true); break;
            case PlinkEmotion.Angry:    imageRobot_Angry.SetActive(true); break;
            case PlinkEmotion.Happy:    imageRobot_Happy.SetActive(true); break;
        }
    }
}
