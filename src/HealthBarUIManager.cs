/*
 * Shows the beast's health as a row of heart objects. Start instantiates 15 hearts side by side
 * under heartLoader, sized from the loader's pixel height, and then closes the panel. Each
 * Beast.onHealthChange marks hearts full or empty, hides those beyond max health and recenters the
 * row. A new game reopens the bar and resets its position; Show and Hide change only alpha, while
 * Open and Close toggle the GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class HealthBarUIManager : MonoBehaviour
{
    /// <summary>
    /// Size of the fixed heart pool; health values above 15 have no heart to show them.
    /// </summary>
    private const int Max_Potential_Health = 15;

    public GameObject heartLoader;
    public RectTransform heartLoaderRectTransform;
    public GameObject healthHeartPrefab;
    public CanvasGroup canvasGroup;

    private List<GameObject> _healthHearts;

    private Rect _healthLoaderRect;
    private float _heartHeight;
    private float _heartWidth;

    private static HealthBarUIManager _instance;

    public static HealthBarUIManager instance
    {
        get {return _instance;}
    }

    void Awake()
    {
        _instance = this;

        Beast.onHealthChange += HandleEvent_Beast_HealthChange;
        LoadingDoorsUIManager.onLoadNewGame += HandleLoad_NewGame;
    }

    void Start()
    {
        // The hearts must exist before the first health event, because the handler indexes the
        // list directly.
        CreateHealthHearts();
        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void Open()
    {
        gameObject.SetActive(true);

        Show();
    }

    public void Show()
    {
        canvasGroup.alpha = 1;
    }

    public void Hide()
    {
        canvasGroup.alpha = 0;
    }

    public void MoveDown()
    {
        // Shifts the bar down by the header's pixel height so it sits below the header;
        // ResetPosition undoes the shift.
        float height = UITools.GetRectTransformPixelSize(InfoHeaderUIManager.instance.GetComponent<RectTransform>()).height;

        GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -height);
    }

    public void ResetPosition()
    {
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    private void CreateHealthHearts()
    {
        _healthHearts = new List<GameObject>(Max_Potential_Health);

        Sprite spriteLook = healthHeartPrefab.GetComponent<HealthHeart>().healthHeartFullImage.sprite;

        float spriteHeight = spriteLook.rect.height;
        float spriteWidth = spriteLook.rect.width;
        float spriteRatio = spriteWidth / spriteHeight;

        _healthLoaderRect = UITools.GetRectTransformPixelSize(heartLoaderRectTransform);

        _heartHeight = _healthLoaderRect.height;
        // Heart width follows the sprite's aspect ratio at the loader's height, e.g. a 40 by 32
        // sprite in a 64-pixel-tall loader gives hearts 80 wide.
        _heartWidth = spriteRatio * _heartHeight;

        for (int i = 0; i < Max_Potential_Health; i += 1)
        {
            GameObject createdObj = Instantiate(healthHeartPrefab);

            createdObj.transform.SetParent(heartLoader.transform, false);

            Vector2 anchor = createdObj.GetComponent<RectTransform>().anchoredPosition;
            // Each heart is placed one heart width to the right of the previous one, measured from
            // the prefab's own anchored position.
            float xOffset = (_heartWidth * i);

            createdObj.GetComponent<RectTransform>().anchoredPosition = new Vector2(anchor.x + xOffset, anchor.y);

            _healthHearts.Add(createdObj);
        }
    }

    private GameObject GetHealthHeart(int index)
    {
        return _healthHearts[index];
    }

    private void HandleLoad_NewGame()
    {
        Open();
        ResetPosition();
    }

    private void HandleEvent_Beast_HealthChange(int health, int maxHealth)
    {
        for (int i = 0; i < Max_Potential_Health; i += 1)
        {
            GameObject healthHeart = GetHealthHeart(i);

            HealthHeart healthHeartScript = healthHeart.GetComponent<HealthHeart>();

            // Heart i is shown when i is below maxHealth and full when i is below health, e.g.
            // health 2 of 4 leaves hearts 0 and 1 full, 2 and 3 empty, and 4 to 14 hidden.
            // Transitions run only when the state actually changes, so repeated events do not
            // replay them.
            if (maxHealth > i)
            {
                if (healthHeart.activeSelf == false)
                {
                    healthHeart.SetActive(true);
                }

                if (healthHeartScript.healthHeartAnimator != null)
                {
                    healthHeartScript.healthHeartAnimator.SetInteger("CurrentHealth", health);
                }

                if (health > i)
                {
                    if (healthHeartScript.isFull == false)
                    {
                        healthHeartScript.TransitionToFull();
                    }
                }
                else
                {
                    if (healthHeartScript.isFull == true)
                    {
                        healthHeartScript.TransitionToEmpty();
                    }
                }
            }
            else
            {
                healthHeart.SetActive(false);
            }
        }

        // Dynamically center

        float halfHeartWidth = _heartWidth / 2;
        // Moves the row left by half its total width minus half a heart. With maxHealth 3 and
        // 80-wide hearts, offsetX is 80, so hearts at 0, 80 and 160 end up at -80, 0 and 80.
        float offsetX = ((maxHealth * _heartWidth) / 2) - halfHeartWidth;

        UITools.MoveTo(heartLoader, new Vector2(-offsetX, 0.0f));
    }
}
