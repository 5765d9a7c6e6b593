using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class Mutation
{
    
    #region ENUMS
    public enum MutId { Default = -1
                      , MaxHealthCooldown           //0
                      , Cooldown                    //1
                      , Damage                      //2
                      , Knockback                   //3
                      , MaxHealthDamage             //4
                      , CritMaster                  //5
                      , MaxHealthCrit               //6
                      , CurrentHealth               //7
                      , ThornSkin                   //8
                      , SpecialMines                //9
                      , ComboCrit                   //10
                      , Wormhole                    //11
                      , NovaBomb                    //12
                      , CooldownFromDamage          //13
                      , LowHpDamage                 //14
                      , OrbiterSlow                 //15
                      , OrbiterNormal               //16
                      , OrbiterBomb                 //17
                      , HitStun = 18                //18
                      , HitInvincibility            //19
                      , TimedLightning              //20
                      , SpecialLightning            //21
                      , KillCooldown = 23           //23
                      , NoComboBreak                //24
                      , MoreHealthBots              //25
                      , OrbiterPoison               //26
                      , SpecialScuttlebug           //27
                      , OrbiterBouncer              //28
                      , OrbiterMaster               //29
                      , TimedWeaknessPool           //30
                      , OrbiterSpeed                //31
                      , LowHpShield                 //32
                      , WaveStartShield             //33
                      , SkinBionicBunny_SpeedFiend  //34
                      , SkipWave                    // 35
                      , RepeatWave                  // 36
                      , DamageFromDamage            //37
                      , BillOfHealth                    //38
                      , RampageMaster                      //39
                      , MaxHpBlast                         // 40
                      , SkinSalamancer_UndeadSalamancer // EPIC BUNDLE SKIN! Cannot come before this ID
                      , TwoMaxHealth // Removed, Do Not Edit
                      , SkinBioHazard_RadioactiveHazard // Re-purposed for future, Do Not Edit
                      , SkinBioHazard_GoldHazard // ULTIMATE BUNDLE SKIN! Cannot come before this ID
                      , SkinKartherax_CursedKartherax // EPIC BUNDLE SKIN! Cannot come before this ID
                      , MantisLessCombo // Removed, Do Not Edit
                      , YetiFreezeFromDamage
                      , MantisBugMaster // Removed, Do Not Edit
                      , CarnaxExtraBeams
                      , BunnyPowerDuration
                      , SalamancerExplodeFromDamage // NEW UM SKINS! Cannot come before this ID
                      , SalamancerPowerExplode
                      , SkinBabyYeti_DowntonYeti // DELUXE BUNDLE SKIN! Cannot come before this ID
                      , HazardLargeShockwave
                      , FreezeIcicles // Only given to yeti until more are added, Do Not Edit
                      , SkinBioHazard_HauntedHazard // NEW UM SKINS! Cannot come before this ID
                      , HazardStunWave
                      , CarnaxPowerDuration
                      , KartheraxSquidling
                      , SkinBabyYeti_DarkYeti // DELUXE BUNDLE SKIN! Cannot come before this ID
                      , SkinCarnaxJr_ShadowCarnax // DELUXE BUNDLE SKIN! Cannot come before this ID
                      , SkinBabyYeti_BotanicalYeti // NEW UM SKINS! Cannot come before this ID
                      , SkinToxicMantis_MagmaMantis // DELUXE BUNDLE SKIN! Cannot come before this ID
                      , FrogzardCritQuake
                      , SkinSalamancer_ShadowSalamancer // DELUXE BUNDLE SKIN! Cannot come before this ID
                      , SkinSalamancer_VenomousSalamancer // DELUXE BUNDLE SKIN! Cannot come before this ID
                      , SkinKartherax_ShadowKartherax // NEW UM SKINS! Cannot come before this ID
                      , SkinToxicMantis_VenomousMantis
                      , SkinFrogzard_Magmazard // ULTIMATE BUNDLE SKIN! Cannot come before this ID
                      , SkinBioHazard_FrostKing // EPIC BUNDLE SKIN! Cannot come before this ID
                      }
    public enum BehaviorType
    {
          IncreaseMaxHealth          //0
        , IncreaseCurrentHealth      
        , CooldownReduction
        , IncreaseDamage
        , KnockbackPercent
        , IncreaseHealthToMax        //5
        , IncreaseCritChance
        , IncreaseCritPower
        , WormholeCooldown
        , WormholeCount
        , Thorns                     // 10
        , AreaDamageOverTime
        , SpecialMinesCount
        , SpecialMinesDamage
        , OrbiterSlowPercent
        , OrbiterNormalDamage        // 15
        , OrbiterBombDamage
        , OrbiterBombCount
        , HitStunIncreasePercent
        , CooldownFromDamage = 20    // 20
        , TimedLightningCooldown = 23
        , SpecialLightningCount
        , IncreaseWeaponDamage       // 25
        , OrbiterSlowDamage
        , CooldownOnKills
        , NoComboBreak
        , MoreHealthBots
        , OrbiterPoisonDamage        // 30
        , SpecialScuttlebugDamage
        , SpecialScuttleBugCount
        , OrbiterBouncerDamage
        , OrbiterBouncerCombo
        , OrbiterMasteryDamage       // 35
        , WeaknessPoolCooldown
        , OrbiterSpeedDamage
        , LowHpShield
        , WaveStartShield
        , RampageSlowPercent         // 40
        , SkipWave
        , RepeatWave
        , DamageUpFromDamage
        , DoubleHealthGains
        , IncreaseRampageTimer       // 45
        , IncreaseRampageScrap
        , LowHpDamage
        , HitInvincibility
        , MaxHpBlastDamage
        , NovaBombDamage             // 50
        , LowHpShieldDuration
        , WaveStartShieldDuration
        , BeastSkin
        , MantisLessCombo
        , FreezeFromDamage           // 55
        , CarnaxExtraBeams
        , BunnyPowerDuration
        , HealthLossExplodeDamage
        , SalamancerPowerKnockback
        , HazardLargeShockwave       // 60
        , FreezeIcicleDamage
        , HazardStunWaveDuration = 63
        , CarnaxPowerDuration
        , SquidlingDamage            // 65
        , LargeShockwaveDamageMult
        , SquidlingCombo
        , CritQuakeDamage
        , CritQuakeStun
        , CritQuakeCooldown          // 70
        , NovaBombCooldown
    }
    public enum Rarity { Common = 1, Rare, Ultra, Epic }
    public const float Rare_Drop_Rate = 0.2f;
    public const float Ultra_Drop_Rate = 0.05f;
    public const float Epic_Drop_Rate = 0.01f;
    public enum Type { Battle = 0, Beast, Skin }
    public enum PromoStatus { None = 0, Legacy, Active }
    #endregion
    
    #region VARIABLES
    // Defined on Init
    private MutId _mutId = MutId.Default;
    private readonly List<BehaviorType> _behaviors;
    private string _name = "Needs name";
    private List<float> _baseValues;
    private List<float> _levelValues;
    private Rarity _rarity;
    private bool _canBeEquipped = true;
    private int _maxLevel = 1;
    private Type _type;
    private readonly List<int> Common_Items_Required = new List<int> {1, 2, 4, 8, 15, 30, 50, 75, 100, 125, 150}; 
    private readonly List<int> Rare_Items_Required = new List<int> { 1, 2, 4, 8, 15, 25, 35, 45, 55, 65, 75 }; 
    private readonly List<int> Ultra_Items_Required = new List<int> { 1, 2, 4, 6, 8, 10, 13, 16, 19, 22, 25 }; 
    private readonly List<int> Epic_Items_Required = new List<int> { 1, 2, 2, 2, 3, 3, 3, 4, 4, 5, 6 };
    private const int Common_Unlock_Cost = 750;
    private const int Rare_Unlock_Cost = 3000;
    private const int Ultra_Unlock_Cost = 8000;
    private const int Epic_Unlock_Cost = 13000;
    private const int Single_Level_Cost_Multiplier = 3; // Used when unlocking level for items that are single leveled
    private const int Common_Biobits_Value = 75;
    private const int Rare_Biobits_Value = 400;
    private const int Ultra_Biobits_Value = 1600;
    private const int Epic_Biobits_Value = Ultra_Biobits_Value * 5; // Defined as Ultra Biobits Value * 5
    private const float Extra_Mutation_Value_Percent = 0.5f;

    private bool _isActive;
    private int _currentLevel;
    private int _count;
    private int _previousCount;
    private BeastManager.BeastType _beastRequired;
    PromoStatus _promoStatus;
    private bool _hasSeen;
    #endregion
    
    #region EVENTS
    public delegate void MutationSelectEvent( Mutation mutation );
    public static MutationSelectEvent onMutationSelect;
    public delegate void MutationCountChangeEvent();
    public static MutationCountChangeEvent onMutationCountChange;
    public delegate void MutationLevelEvent();
    public static MutationLevelEvent onMutationLevelUp;
    public delegate void MutationSeenEvent();
    public static MutationSeenEvent onMutationSeen;
    #endregion
    
    #region INITILIZE

    protected Mutation()
    {
        InitMutationProperties();
        currentLevel = isStartingMutation ? 1 : 0;

        _behaviors = GetBehaviors();
        _baseValues = GetBaseValuesStatic();
        _levelValues = GetLevelValuesStatic();
        
        if( _behaviors.Count == 0 || _baseValues.Count == 0 )
        {
            Debug.LogError( "ERROR: MUTATION ARRAY IS EMPTY IN " + GetType() );
        }
        if( _behaviors.Count != _baseValues.Count )
        {
            Debug.LogError( "MUTATION ARRAY LENGTH MISMATCH IN " + GetType() );
        }
    }
    
    protected abstract string GetRawDescription( bool showLevelAdd );
    protected abstract void InitMutationProperties();
    protected abstract List<BehaviorType> GetBehaviors();
    protected abstract List<float> GetBaseValuesStatic(); // Called on Init
    protected abstract List<float> GetLevelValuesStatic();

    protected Beast beastClass { get { return GameManager.instance.activeBeastClass; } }
    
    #endregion
    
    #region UTILITIES
    
    public List<BehaviorType> behaviors
    {
        get { return _behaviors; }
    }

    public MutId mutId
    {
        get { return _mutId; }
        protected set { _mutId = value; }
    }
    public string name
    {
        get { return _name; }
        protected set { _name = value; }
    }
    public bool isActive
    {
        get { return _isActive; }
        set { _isActive = value; }
    }
    public PromoStatus promoStatus
    {
        get { return _promoStatus; }
        protected set { _promoStatus = value; }
    }
    public bool canBeEquipped
    {
        get { return _canBeEquipped; }
        protected set { _canBeEquipped = value; }
    }

    public bool hasSeen
    {
        get { return _hasSeen; }
        set
        {
            _hasSeen = value;
            if( onMutationSeen != null )
            {
                onMutationSeen();
            }
        }
    }

    public bool shouldShowUnseenMarkInCrate
    {
        get { return !isStartingMutation && previousCount == 0 && count > 0 && currentLevel <= 1; }
    }

    public bool shouldShowUnseenMarkInList
    {
        get { return !isStartingMutation && currentLevel > 0 && !hasSeen; }
    }
    
    public string GetDescription( bool showLevelAdd )
    {
        string str = GetRawDescription( showLevelAdd );
        // Set Highlight Color
        str = str.Replace( "<c>", "<color=orange>" ).Replace( "</c>", "</color>" );
        return str;
    }

    protected string GetDescValue( int behaviorIndex, bool showLevelAdd )
    {
        float originalValue = GetBaseValuesDescription()[behaviorIndex];
        float levelValue = GetLevelValuesDescription()[behaviorIndex];
        bool isFloored = GetIsFlooredValues()[behaviorIndex];
        
        // value1 = amount it is now
        // value2 = amount plus level
        float curValue = currentLevel > 1 ? levelValue * ( currentLevel - 1 ) : 0;
        float value1 = originalValue + curValue;
        float value2 = value1 + levelValue;

        if( isFloored )
        {
            value1 = Mathf.Floor( value1 );
            value2 = Mathf.Floor( value2 );
        }
        string valueOne = EpicUtils.AddCommas( value1 );
        string valueTwo = EpicUtils.AddCommas( value2 );
        
        bool addLevelValue = showLevelAdd && currentLevel > 0 && currentLevel < maxLevel && levelValue != 0;
        // Concatenate number if the beast is currently past level zero and if the increase is more than 0 or a max value
        if( addLevelValue && value2 != value1 )
        {
            string arrow = GlobalSpriteManager.instance.GetInlineSprite( GlobalSpriteManager.TextSprite.IconArrow, false );
            valueOne += "<color=green>" + arrow + valueTwo + "</color>";
        }
        return valueOne;
    }
    
    #endregion

    #region UPGRADES
    public int priceForNextLevel
    {
        get
        {
            if( currentLevel >= 11 || currentLevel >= maxLevel )
            {
                return 0;
            }
            int price;
            if( currentLevel == 0 )
            {
                price = GetUnlockCostByRarity( rarity );
            }
            else if( hasEnoughItemsToUpgrade )
            {
                price = 0;
            }
            else
            {
                price = ( GetItemsRequired( currentLevel ) - count ) * GetMutationRarityValue( rarity );
            }

            // SINGLE MUTATIONS COST MORE BECAUSE THEY DO NOT HAVE SCALING
            // THE COST IS OVER 3x THEIR VALUE TO PAY FOR THEIR FULL PRO VALUE
            if( maxLevel == 1 )
            {
                price = Mathf.FloorToInt( price * Single_Level_Cost_Multiplier );
            }
            return price;
        }
    }
    
    public static int GetUnlockCostByRarity( Rarity rarity )
    {
        switch( rarity )
        {
            case Rarity.Common:
                return Common_Unlock_Cost;
            case Rarity.Rare:
                return Rare_Unlock_Cost;
            case Rarity.Ultra:
                return Ultra_Unlock_Cost;
            case Rarity.Epic:
                return Epic_Unlock_Cost;
            default:
                return Epic_Unlock_Cost;
        }
    }

    public int biobitsPerExtraMutation
    {
        get
        {
            int biobitsToReturn = Mathf.CeilToInt( GetMutationRarityValue( rarity ) * Extra_Mutation_Value_Percent );

            // SINGLE MUTATIONS COST MORE BECAUSE THEY DO NOT HAVE SCALING
            // THE COST IS OVER 3x THEIR VALUE TO PAY FOR THEIR FULL PRO VALUE
            if( maxLevel == 1 )
            {
                biobitsToReturn *= Single_Level_Cost_Multiplier;
            }
            return biobitsToReturn;
        }
    }
    #endregion
    
    #region LEVELS
    public Rarity rarity
    {
        get { return _rarity; }
        protected set { _rarity = value; }
    }
    public bool isStartingMutation { get; protected set; }
    public Type type
    {
        get { return _type; }
        protected set { _type = value; }
    }

    public int maxLevel
    {
        get { return _maxLevel; }
        protected set { _maxLevel = value; }
    }

    public int currentLevel
    { 
        get
        {
            if( _currentLevel == 0 && EpicDebug.Unlock_All_Mutations )
            {
                return 1;
            }
            return _currentLevel;
        }
        set
        {
            _currentLevel = Mathf.Clamp( value, 0, maxLevel );
            if( onMutationLevelUp != null )
            {
                onMutationLevelUp();
            }
        }
    }

    public int levelIfUpgradesApplied
    {
        get
        {
            int level = currentLevel;
            int tempCount = count;
            while( tempCount > 0 && level < maxLevel )
            {
                tempCount -= GetItemsRequired( level );
                if( tempCount >= 0 )
                {
                    level++;
                }
            }
            return level;
        }
    }

    // This variable exists to track if count has gone from 0 -> 1
    // if so, we need to show a badge over this mutation
    public int previousCount
    {
        get { return _previousCount; }
        set { _previousCount = value; }
    }

    public int count
    {
        get { return _count; }
        set
        {
            previousCount = _count;
            _count = Mathf.Clamp( value, 0, itemsLeftToMax );
            if( isMaxed && maxLevel > 1 )
            {
                previousCount = 0;
                _count = 0;
            }
            if( _count > 0 && currentLevel == 0 )
            {
                LevelUp();
            }
            if( onMutationCountChange != null )
            {
                onMutationCountChange();
            }
        }
    }

    public BeastManager.BeastType beastRequired
    {
        get { return _beastRequired; }
        protected set { _beastRequired = value; }
    }

    public int itemsLeftToMax
    {
        get
        {
            int itemsRequired = 0;
            for( int i = currentLevel; i < maxLevel; i++ )
            {
                itemsRequired += GetItemsRequired( i );
            }
            return itemsRequired;
        }
    }

    public int maxItems
    {
        get
        {
            int itemsRequired = 0;
            for( int i = 0; i < maxLevel; i++ )
            {
                itemsRequired += GetItemsRequired( i );
            }
            return itemsRequired;
        }
    }

    public bool isMaxed
    {
        get { return currentLevel >= maxLevel; }
    }

    public bool hasMutation
    {
        get
        {
            return currentLevel > 0;
        }
    }

    public bool isFlyMutation { get; protected set; }

    public int itemsRequiredForNextLevel
    {
        get { return GetItemsRequired( currentLevel ); }
    }

    private int GetItemsRequired( int level )
    {
        if( level < 0 || level >= maxLevel )
        {
            return 0;
        }

        List<int> itemsRequiredPerLevel;
        switch( _rarity )
        {
            case Rarity.Common:
                itemsRequiredPerLevel = Common_Items_Required;
                break;
            case Rarity.Rare:
                itemsRequiredPerLevel = Rare_Items_Required;
                break;
            case Rarity.Ultra:
                itemsRequiredPerLevel = Ultra_Items_Required;
                break;
            case Rarity.Epic:
                itemsRequiredPerLevel = Epic_Items_Required;
                break;
            default:
                itemsRequiredPerLevel = Common_Items_Required;
                break;
        }
        return itemsRequiredPerLevel[level];
    }

    public static int GetMutationRarityValue( Rarity rarity )
    {
        switch( rarity )
        {
            case Rarity.Common:
                return Common_Biobits_Value;
            case Rarity.Rare:
                return Rare_Biobits_Value;
            case Rarity.Ultra:
                return Ultra_Biobits_Value;
            case Rarity.Epic:
                return Epic_Biobits_Value;
        }
        return 0;
    }

    public bool hasEnoughItemsToUpgrade
    {
        get { return _count >= itemsRequiredForNextLevel; }
    }

    public void LevelUp()
    {
        currentLevel++;
        if( currentLevel > 1 )
        {
            count -= GetItemsRequired( currentLevel - 1 );
        }
    }

    public static float GetDropRate( Rarity rarity )
    {
        switch( rarity )
        {
            case Rarity.Common:
                return 1f;
            case Rarity.Rare:
                return Rare_Drop_Rate;
            case Rarity.Ultra:
                return Ultra_Drop_Rate;
            case Rarity.Epic:
                return Epic_Drop_Rate;
            default:
                return 0f;
        }
    }
    
    #endregion

    #region EFFECTS
    public BeastSkin.Type GetSkinValue()
    {
        if( type == Type.Skin && HasBehavior( BehaviorType.BeastSkin ) )
        {
            return ( BeastSkin.Type ) GetBehaviorValue( BehaviorType.BeastSkin );
        }
        return BeastSkin.Type.None;
    }

    protected virtual List<bool> GetIsFlooredValues()
    {
        int numBehaviors = GetBehaviors().Count;
        List<bool> values = new List<bool>();
        for( int index = 0; index < numBehaviors; index++ )
        {
            values.Add( false );
        }
        return values;
    }

    // Used for description text
    protected virtual List<float> GetBaseValuesDescription()
    {
        return GetBaseValuesStatic();
    }
    // Used for description text
    protected virtual List<float> GetLevelValuesDescription()
    {
        return GetLevelValuesStatic();
    }

    // Used when a beast is set, this will update values to the now current level
    protected virtual List<float> GetBaseValuesOnBeastAdd()
    {
        return GetBaseValuesStatic();
    }

    // Used when a beast is set, this will update values to the now current level
    protected virtual List<float> GetLevelValuesOnBeastAdd()
    {
        return GetLevelValuesStatic();
    }

    // Makes sure updated values are available to pull from
    protected virtual List<float> GetBaseValuesOnRequest()
    {
        return _baseValues;
    }

    protected virtual List<float> GetLevelValuesOnRequest()
    {
        return _levelValues;
    }

    public void DoPreviewActions()
    {
        // Default Actions
        MapManager.instance.RecyclePreviewLoaders();
        // Custom Actions
        DoCustomPreviewActions(); 
    
    }

    protected virtual void DoCustomPreviewActions()
    {
    }
    
    public void DoConfirmActions()
    {
        if( onMutationSelect != null )
        {
            onMutationSelect( this );
        }
        // Set Values for Selected beast since level is now applied
        _baseValues = GetBaseValuesOnBeastAdd();
        _levelValues = GetLevelValuesOnBeastAdd();
        isActive = true;
        // Custom Actions
        DoCustomConfirmActions(); 
    }

    protected virtual void DoCustomConfirmActions() 
    {
    }
    
    public virtual void PoolMutationAssets()
    {
    }

    #endregion

    #region COMMON
    public float GetBehaviorValue( BehaviorType behavior )
    {
        float value = 0;
        for( var index = 0; index < _behaviors.Count; index++ )
        {
            if( _behaviors[ index ] == behavior )
            {
                // KEEP VALUES UPDATED UPON REQUEST
                _baseValues = GetBaseValuesOnRequest();
                _levelValues = GetLevelValuesOnRequest();
                float currentValue = currentLevel > 1 ? _levelValues[ index ] * ( currentLevel - 1 ) : 0;
                value = _baseValues[ index ] + currentValue;
                if( GetIsFlooredValues()[ index ] )
                {
                    value = Mathf.Floor( value );
                }
                break;
            }
        }
        return value;
    }
    
    protected List<float> GetStaticValuesForDescription()
    {
        List<float> descValues = new List<float>();
        List<float> baseDescValues = GetBaseValuesStatic();
        List<float> levelDescValues = GetLevelValuesStatic();
        for( int i = 0; i < _behaviors.Count; i++ )
        {
            float currentValue = currentLevel > 1 ? levelDescValues[ i ] * ( currentLevel - 1 ) : 0;
            descValues.Add( baseDescValues[ i ] + currentValue );
        }
        return descValues;
    }

    public bool HasBehavior( BehaviorType behavior )
    {
        return _behaviors.Contains( behavior );
    }

    public bool IsValidForBeast()
    {
        return !isActive && currentLevel > 0;
    }
    #endregion

    #region COLORS
    public static Color GetRarityColor( Rarity rarity )
    {
        switch( rarity )
        {
            case Rarity.Common:
                return EpicConstants.Common;
            case Rarity.Rare:
                return EpicConstants.Rare;
            case Rarity.Ultra:
                return EpicConstants.Ultra;
            case Rarity.Epic:
                return EpicConstants.Epic;
            default:
                return Color.white;
        }
    }
    #endregion
}
