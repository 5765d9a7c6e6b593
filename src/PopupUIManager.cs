/*
 * Spawns floating text popups for scrap, damage, criticals, rampages, countdowns and short
 * messages, both from game events and from direct calls. Each public Create method fills a
 * PopupParams with message, world position, screen-size fractions, duration and fade settings.
 * CreatePopup then picks a prefab by type and a parent loader by layer, spawns the popup through
 * ObjectPool and starts its Popup component. Awake publishes the static instance and subscribes
 * the handlers to static events, so event-driven popups begin only once this object has awoken.
 * DestroyPopups clears existing popups, both before a disabled message and at end-game cleanup.
 */
using UnityEngine;

public class PopupUIManager : MonoBehaviour
{
    [Header("Prefabs")]
    public GameObject popupPrefab;
    public GameObject popupScrapPrefab;
    public GameObject popupLargeScrapPrefab;
    public GameObject popupOnBackgroundPrefab;
    public GameObject popupDamagePrefab;
    public GameObject popupCriticalPrefab;
    public GameObject popupRampagePrefab;
    public GameObject popupScrapBonusPrefab;
    public GameObject popupPauseCountdownPrefab;
    public GameObject popupTextYellowPrefab;
    public GameObject popupTextWaveOver;

    [Space]
    public GameObject loaderPopup;
    public GameObject loaderPopupHigh;
    /// <summary>
    /// Overlay toggled only by ShowDisabler and HideDisabler, and hidden in Awake.
    /// </summary>
    public GameObject imageDisabler;

    /// <summary>
    /// Scrap amounts below this use the small scrap popup, and amounts at or above it use the large
    /// one, so 99 is small and 100 is large.
    /// </summary>
    private const int Large_Scrap_Threshold = 100;

    /// <summary>
    /// World-space offsets added to a base position, moving only along y: positive values lift the
    /// popup above the target and negative values drop it below. The rampage scrap bonus (2.34)
    /// sits just under the rampage text (3.04).
    /// </summary>
    private readonly Vector3 Scrap_Offset = new Vector3(0f, 0.38f, 0f);
    private readonly Vector3 Damage_Offset = new Vector3(0f, -0.56f, 0f);
    private readonly Vector3 Boss_Scrap_Offset = new Vector3(0f, 0.94f, 0f);
    private readonly Vector3 Crit_Offset = new Vector3(0f, -0.084f, 0f);
    private readonly Vector3 Rampage_Offset = new Vector3(0f, 3.04f, 0f);
    private readonly Vector3 Rampage_Scrap_Offset = new Vector3(0f, 2.34f, 0f);
    private readonly Vector3 WaveOver_Offset = new Vector3(0f, 3.04f, 0f);

    /// <summary>
    /// Set in Awake with no duplicate check, so the most recently awoken manager is the one
    /// returned.
    /// </summary>
    private static PopupUIManager _instance;

    public static PopupUIManager instance { get { return _instance; } }

    private void Awake()
    {
        _instance = this;

        // These static events drive the scrap, damage, crit and rampage popups, plus cleanup at
        // the end of a game.
        Enemy.onDeath += HandleEvent_Enemy_Death;
        Enemy.onTakeDamage += HandleEvent_Enemy_TakeDamage;
        Enemy.onGetCrit += HandleEvent_Enemy_Crit;
        Beast.onRampageEnd += HandleEvent_Beast_Rampage;
        GameManager.onEndGameCleanup += HandleEvent_GameManager_EndGameCleanup;

        // The overlay starts hidden until ShowDisabler is called.
        imageDisabler.SetActive(false);
    }


    /// <summary>
    /// Shared spawn path for every Create method: it resolves the prefab and loader, spawns a
    /// pooled object sized by the screen fractions under that loader, then configures and starts
    /// it.
    /// </summary>
    private void CreatePopup(PopupParams popupParams)
    {
        var popupObject = GetPopupPrefab(popupParams.popupType);
        Transform loader;

        switch (popupParams.popupLoader)
        {
            case PopupParams.PopupLoader.Normal:
                loader = loaderPopup.transform;
                break;
            case PopupParams.PopupLoader.High:
                loader = loaderPopupHigh.transform;
                break;
            // Any loader value other than High falls back to the normal layer.
            default:
                loader = loaderPopup.transform;
                break;
        }

        var popup = ObjectPool.SpawnPopup(popupObject, popupParams.percentOfScreenWidth, popupParams.percentOfScreenHeight, loader);
        // Forced to unit scale so the popup's size comes only from the screen-width and height
        // fractions passed to the spawn, not from scale left on the spawned object.
        popup.transform.localScale = Vector3.one;
        var popupComponent = popup.GetComponent<Popup>();
        // Parameters are applied before activation and start, so the popup begins with its own
        // message, position and timing.
        popupComponent.SetParams(popupParams);
        popupComponent.CustomActivate();
        popupComponent.StartPopup();
    }

    /// <summary>
    /// Maps a popup type to its prefab field. Text and any unlisted type both use the plain
    /// popupPrefab.
    /// </summary>
    private GameObject GetPopupPrefab(PopupParams.PopupType type)
    {
        switch (type)
        {
            case PopupParams.PopupType.Scrap:
                return popupScrapPrefab;

            case PopupParams.PopupType.LargeScrap:
                return popupLargeScrapPrefab;

            case PopupParams.PopupType.Text:
                return popupPrefab;

            case PopupParams.PopupType.TextOnBackground:
                return popupOnBackgroundPrefab;

            case PopupParams.PopupType.Damage:
                return popupDamagePrefab;

            case PopupParams.PopupType.Critical:
                return popupCriticalPrefab;

            case PopupParams.PopupType.Rampage:
                return popupRampagePrefab;

            case PopupParams.PopupType.ScrapBonus:
                return popupScrapBonusPrefab;

            case PopupParams.PopupType.PauseCountdown:
                return popupPauseCountdownPrefab;

            case PopupParams.PopupType.TextYellow:
                return popupTextYellowPrefab;

            case PopupParams.PopupType.WaveOver:
                return popupTextWaveOver;

            default:
                return popupPrefab;
        }
    }

    public void CreateScrapPopup(int scrap, Vector3 enemyPosition)
    {
        var popupParams = new PopupParams();
        popupParams.popupType = PopupParams.PopupType.Scrap;
        popupParams.msg = scrap.ToString();
        popupParams.worldPosition = enemyPosition + Scrap_Offset;
        popupParams.percentOfScreenWidth = 0.2f;
        popupParams.percentOfScreenHeight = 0.035f;
        popupParams.durationSeconds = 0.6f;
        popupParams.fadeOut = true;
        popupParams.fadeOutDuration = 0.25f;
        CreatePopup(popupParams);
    }

    public void CreateLargeScrapPopup(int scrap, Vector3 enemyPosition)
    {
        var popupParams = new PopupParams();
        // Values under 1000 are shown as plain digits, for example 999 becomes "999", while 1000
        // and above go through EpicUtils.AddCommas.
        var msg = (scrap < 1000) ? scrap.ToString() : EpicUtils.AddCommas(scrap);
        popupParams.popupType = PopupParams.PopupType.LargeScrap;
        popupParams.msg = msg;
        popupParams.worldPosition = enemyPosition + Scrap_Offset;
        popupParams.percentOfScreenWidth = 0.2f;
        popupParams.percentOfScreenHeight = 0.06f;
        popupParams.durationSeconds = 1.1f;
        popupParams.fadeOut = true;
        popupParams.fadeOutDuration = 0.2f;
        CreatePopup(popupParams);
    }

    /// <summary>
    /// Shows a blocking-style message: it clears all current popups, plays the error sound, then
    /// shows text on a background on the high layer. A null offset places it at Vector3.zero, and
    /// the default duration is 3 seconds.
    /// </summary>
    public void CreateDisabledPopup(string msg, Vector3? offset = null, float duration = 3f)
    {
        // Clearing first keeps the message from stacking on top of scrap, damage or earlier
        // messages.
        DestroyPopups();
        AudioManager.instance.PlayUISound(AudioManager.UISoundTypes.Error);

        var popupParams = new PopupParams();
        popupParams.popupType = PopupParams.PopupType.TextOnBackground;
        popupParams.msg = msg;
        if (offset == null)
            popupParams.worldPosition = Vector3.zero;
        else
            popupParams.worldPosition = (Vector3)offset;
        popupParams.percentOfScreenWidth = 0.8f;
        popupParams.percentOfScreenHeight = 0.15f;
        popupParams.durationSeconds = duration;
        popupParams.fadeOut = true;
        popupParams.fadeOutDuration = 0.25f;
        popupParams.popupLoader = PopupParams.PopupLoader.High;
        CreatePopup(popupParams);
    }

    public void CreateDamagePopup(int damage, Vector3 enemyPosition)
    {
        var popupParams = new PopupParams();
        popupParams.popupType = PopupParams.PopupType.Damage;
        popupParams.msg = damage.ToString();
        popupParams.worldPosition = enemyPosition + Damage_Offset;
        popupParams.percentOfScreenWidth = 0.19f;
        popupParams.percentOfScreenHeight = 0.026f;
        popupParams.durationSeconds = 0.6f;
        popupParams.fadeOut = true;
        popupParams.fadeOutDuration = 0.25f;
        CreatePopup(popupParams);
    }

    public void CreateCriticalPopup(Vector3 enemyPosition)
    {
        var popupParams = new PopupParams();
        popupParams.popupType = PopupParams.PopupType.Critical;
        popupParams.msg = "CRITICAL!";
        popupParams.worldPosition = enemyPosition + Crit_Offset;
        popupParams.percentOfScreenWidth = 0.3f;
        popupParams.percentOfScreenHeight = 0.03f;
        popupParams.durationSeconds = 0.6f;
        popupParams.fadeOut = true;
        popupParams.fadeOutDuration = 0.25f;
        CreatePopup(popupParams);
    }

    /// <summary>
    /// Creates two popups above the active beast: the kill-count text at Rampage_Offset and, below
    /// it, the scrap bonus prefixed with the ScrapGlow inline sprite. Both positions need
    /// GameManager's activeBeastObject to be set.
    /// </summary>
    public void CreateRampagePopup(int killCount, int scoreBonus)
    {
        var popupParams = new PopupParams();
        popupParams.msg = killCount + "x Rampage!";
        popupParams.popupType = PopupParams.PopupType.Rampage;
        popupParams.worldPosition = GameManager.instance.activeBeastObject.transform.position + Rampage_Offset;
        popupParams.percentOfScreenWidth = 0.85f;
        popupParams.percentOfScreenHeight = 0.035f;
        popupParams.durationSeconds = 1.5f;
        popupParams.fadeOut = true;
        popupParams.fadeOutDuration = 0.3f;
        CreatePopup(popupParams);

        var scrapBonusParams = new PopupParams();
        var scrapInlineSprite = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.ScrapGlow);
        scrapBonusParams.msg = scrapInlineSprite + EpicUtils.AddCommas(scoreBonus);
        scrapBonusParams.popupType = PopupParams.PopupType.ScrapBonus;
        scrapBonusParams.worldPosition = GameManager.instance.activeBeastObject.transform.position + Rampage_Scrap_Offset;
        scrapBonusParams.percentOfScreenWidth = 0.85f;
        scrapBonusParams.percentOfScreenHeight = 0.035f;
        scrapBonusParams.durationSeconds = 1.5f;
        scrapBonusParams.fadeOut = true;
        scrapBonusParams.fadeOutDuration = 0.3f;
        CreatePopup(scrapBonusParams);
    }

    public void CreateCountdownPopup(int number, float durationSeconds)
    {
        var popupParams = new PopupParams();
        // Positive numbers show as digits and zero or below shows "GO!", so calls with 3, 2, 1, 0
        // show "3", "2", "1", "GO!".
        popupParams.msg = (number > 0) ? number.ToString() : "GO!";
        popupParams.popupType = PopupParams.PopupType.PauseCountdown;
        popupParams.worldPosition = GameManager.instance.activeBeastObject.transform.position;
        popupParams.percentOfScreenWidth = 1f;
        popupParams.percentOfScreenHeight = 0.2f;
        popupParams.durationSeconds = durationSeconds;
        // Only this popup sets useRealTime. Like the TextYellow popups, it leaves fadeOut at its
        // default.
        popupParams.useRealTime = true;
        CreatePopup(popupParams);
    }

    /// <summary>
    /// The TextYellow messages (boss, revive, oops, debug) share the same spot 1.5 units above the
    /// beast and the same size; they differ only in text and duration.
    /// </summary>
    public void CreateBossPopup()
    {
        var popupParams = new PopupParams();
        popupParams.popupType = PopupParams.PopupType.TextYellow;
        popupParams.msg = "YOUR ESCAPE ENDS HERE!";
        popupParams.worldPosition = GameManager.instance.activeBeastObject.transform.position + new Vector3(0f, 1.5f, 0f);
        popupParams.percentOfScreenWidth = 0.85f;
        popupParams.percentOfScreenHeight = 0.03f;
        popupParams.durationSeconds = 2.5f;
        CreatePopup(popupParams);
    }

    public void CreateRevivePopup()
    {
        var popupParams = new PopupParams();
        popupParams.popupType = PopupParams.PopupType.TextYellow;
        popupParams.msg = "Attack!";
        popupParams.worldPosition = GameManager.instance.activeBeastObject.transform.position + new Vector3(0f, 1.5f, 0f);
        popupParams.percentOfScreenWidth = 0.85f;
        popupParams.percentOfScreenHeight = 0.03f;
        popupParams.durationSeconds = 4f;
        CreatePopup(popupParams);
    }

    public void CreateBatteryPopup(int batteriesGained)
    {
        var popupParams = new PopupParams();
        var batterySprite = GlobalSpriteManager.instance.GetInlineSprite(GlobalSpriteManager.TextSprite.Battery_Popup);

        // Reads the battery count at call time: below 20 it shows "+" and the gain (18 batteries,
        // gain 2 gives "+2"), and at 20 or more it shows "MAX". Whether the gain was already added
        // before this call changes which branch is taken.
        popupParams.msg = (PlayerManager.instance.batteries < 20) ? batterySprite + "+" + batteriesGained : batterySprite + "MAX";
        popupParams.popupType = PopupParams.PopupType.WaveOver;
        popupParams.worldPosition = GameManager.instance.activeBeastObject.transform.position + WaveOver_Offset;
        popupParams.percentOfScreenWidth = 0.85f;
        popupParams.percentOfScreenHeight = 0.035f;
        popupParams.durationSeconds = 2.5f;
        popupParams.fadeOut = true;
        popupParams.fadeOutDuration = 0.3f;
        CreatePopup(popupParams);
    }

    public void CreateOopsPopup()
    {
        var popupParams = new PopupParams();
        popupParams.popupType = PopupParams.PopupType.TextYellow;
        popupParams.msg = "Oops";
        popupParams.worldPosition = GameManager.instance.activeBeastObject.transform.position + new Vector3(0f, 1.5f, 0f);
        popupParams.percentOfScreenWidth = 0.85f;
        popupParams.percentOfScreenHeight = 0.03f;
        popupParams.durationSeconds = 0.5f;
        CreatePopup(popupParams);
    }

    public void CreateDebugPopup(string text)
    {
        var popupParams = new PopupParams();
        popupParams.popupType = PopupParams.PopupType.TextYellow;
        popupParams.msg = text;
        popupParams.worldPosition = GameManager.instance.activeBeastObject.transform.position + new Vector3(0f, 1.5f, 0f);
        popupParams.percentOfScreenWidth = 0.85f;
        popupParams.percentOfScreenHeight = 0.03f;
        popupParams.durationSeconds = 1f;
        CreatePopup(popupParams);
    }

    /// <summary>
    /// Pooled instances are cleared by prefab only for the scrap, text and on-background types.
    /// Every other popup type is removed by destroying all children of both loaders.
    /// </summary>
    public void DestroyPopups()
    {
        ObjectPool.DestroyAll(popupScrapPrefab);
        ObjectPool.DestroyAll(popupPrefab);
        ObjectPool.DestroyAll(popupOnBackgroundPrefab);
        EpicUtils.DestroyAllChildren(loaderPopup);
        EpicUtils.DestroyAllChildren(loaderPopupHigh);
    }

    private void HandleEvent_Enemy_Crit(Enemy enemy)
    {
        CreateCriticalPopup(enemy.transform.position);
    }

    private void HandleEvent_Beast_Rampage(int killCount, int scoreBonus)
    {
        CreateRampagePopup(killCount, scoreBonus);
    }

    private void HandleEvent_Enemy_TakeDamage(DelegateParams.EnemyDamage enemyDamageParams)
    {
        // No damage popup when the enemy is worth zero scrap or the event asks for the popup to be
        // hidden.
        if (enemyDamageParams.enemy.scrapValue == 0 || !enemyDamageParams.showDamagePopup) return;

        CreateDamagePopup(enemyDamageParams.damage, enemyDamageParams.enemy.transform.position);
    }

    private void HandleEvent_Enemy_Death(DelegateParams.EnemyDeath enemyDeathParams)
    {
        // Deaths worth zero or negative scrap produce no popup.
        if (enemyDeathParams.scrap <= 0) return;

        var enemyPosition = enemyDeathParams.enemy.transform.position;
        // Final boss scrap is shown near the beast, at Boss_Scrap_Offset, instead of at the boss's
        // own position.
        if (enemyDeathParams.enemy.enemyType == EnemyManager.EnemyType.FinalBoss)
        {
            enemyPosition = GameManager.instance.activeBeastObject.transform.position + Boss_Scrap_Offset;
        }

        if (enemyDeathParams.scrap < Large_Scrap_Threshold)
        {
            CreateScrapPopup(enemyDeathParams.scrap, enemyPosition);
        }
        else
        {
            CreateLargeScrapPopup(enemyDeathParams.scrap, enemyPosition);
        }
    }

    private void HandleEvent_GameManager_EndGameCleanup()
    {
        DestroyPopups();
    }

    public void ShowDisabler()
    {
        imageDisabler.SetActive(true);
    }

    public void HideDisabler()
    {
        imageDisabler.SetActive(false);
    }
}
