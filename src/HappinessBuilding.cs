/*
 * Base for a placed building whose lifecycle runs on one shared countdown. StartConstruction
 * spends the purchase price and, on success, records what was spent, enters Constructing and loads
 * constructionTime. StartUpgrade loads UpgradeTime and flags upgrading. StartDemolish works only
 * from Normal when no upgrade runs, and loads demolishTime. Update counts down by scaled frame
 * time and calls FinishTimer at zero, which completes the running phase, checked in the order
 * upgrade, construction, demolition, and calls the matching virtual hook. Subclasses change
 * prices, times and text through virtual members and react through the On hooks and ClickHandler,
 * which Awake subscribes to the object's Clickable.
 */
using System.Collections.Generic;
using IXBERO.Core;
using IXBEROEngine;
using UnityEngine;

public abstract class HappinessBuilding : MonoBehaviour, ISerializationCallbackReceiver
{
    // Building timers count down by Time.deltaTime times this factor.
    public static double SpeedFactor = 1;

    /// <summary>
    /// Returned by PurchasePrice unless a subclass overrides it, and that is what StartConstruction
    /// spends.
    /// </summary>
    public Currencies price;
    public decimal goldCostAtMax;
    /// <summary>
    /// Seconds of scaled time to build, loaded into the countdown by StartConstruction.
    /// </summary>
    public int constructionTime;
    /// <summary>
    /// When true, construction ends at level 0 and the building gives no happiness until its first
    /// upgrade.
    /// </summary>
    public bool activatable;
    public int activationTime;
    public Currencies activationCost;
    public int demolishTime;
    /// <summary>
    /// CanUpgrade turns false once CurrentLevel reaches this value.
    /// </summary>
    public int maximumLevel = 10;
    /// <summary>
    /// Copied into Happiness when the building becomes active or finishes an upgrade; InfoText also
    /// shows it.
    /// </summary>
    public int happiness;
    public GridTile tile;
    public Animator animator;
    public Animator bottomAnimator;
    public BuildingOverlayController overlayController;

    /// <summary>
    /// The default, None, marks a building that was never started, and CIGGameStats does not count
    /// it.
    /// </summary>
    public CIGEnums.BuildingState state;
    /// <summary>
    /// What StartConstruction actually spent, as reported by SpendCurrencies.
    /// </summary>
    public Currencies initialPurchasePrice;

    protected Renderer _renderer;
    /// <summary>
    /// One countdown shared by construction, upgrade and demolition; each TimeLeft getter exposes
    /// it only while its own phase runs.
    /// </summary>
    private double _timeLeft;
    private int _happiness;
    private string _cachedName;

    public int CurrentLevel { get; set; }

    public bool IsUpgrading { get; private set; }

    // An activatable building is activated by its first upgrade, to level 1.
    public bool Activated
    {
        get
        {
            return CurrentLevel > 0;
        }
    }

    public string CachedName
    {
        get
        {
            // The object's name is read on first use and kept, so a later rename is not seen.
            if (_cachedName == null)
            {
                _cachedName = name;
            }
            return _cachedName;
        }
    }

    public virtual Currencies PurchasePrice
    {
        get
        {
            return price;
        }
    }

    public virtual bool IsUnlocked
    {
        get
        {
            return true;
        }
    }

    public virtual Currencies UpgradeCost
    {
        get
        {
            return activationCost;
        }
    }

    public virtual int UpgradeTime
    {
        get
        {
            return activationTime;
        }
    }

    public bool CanUpgrade
    {
        get
        {
            // Example: a Normal building at level 10 with maximumLevel 10 cannot upgrade, and
            // neither can one that is already upgrading.
            return state == CIGEnums.BuildingState.Normal && !IsUpgrading && CurrentLevel < maximumLevel;
        }
    }

    public virtual bool InfoRequiresFrequentRefresh
    {
        get
        {
            return false;
        }
    }

    public virtual bool CanSpeedup
    {
        get
        {
            return false;
        }
    }

    public double ConstructionTimeLeft
    {
        get
        {
            return state == CIGEnums.BuildingState.Constructing ? _timeLeft : 0;
        }
        // The setter writes the shared countdown in any state, while the getter reads 0 outside
        // Constructing.
        set
        {
            _timeLeft = value;
        }
    }

    public double UpgradeTimeLeft
    {
        get
        {
            return IsUpgrading ? _timeLeft : 0;
        }
    }

    public double DemolishTimeLeft
    {
        get
        {
            return state == CIGEnums.BuildingState.Demolishing ? _timeLeft : 0;
        }
    }

    // The building's happiness counts while it stands built and active.
    public virtual int Happiness
    {
        get
        {
            return _happiness;
        }
        // Set only by FinishTimer: the full value on activation or upgrade, and 0 when built
        // inactive or demolished.
        protected set
        {
            _happiness = value;
        }
    }

    public virtual List<CIGEnums.BuildingProperty> ShownProperties
    {
        get
        {
            List<CIGEnums.BuildingProperty> properties = new List<CIGEnums.BuildingProperty>();
            // Only a positive happiness value is listed.
            if (happiness > 0)
            {
                properties.Add(CIGEnums.BuildingProperty.Happiness);
            }
            return properties;
        }
    }

    public virtual string InfoText()
    {
        // Uses the happiness field rather than the Happiness property, so an inactive building
        // still reports its configured value.
        return Localization.Get("happiness", true) + ": " + happiness;
    }

    public void StartConstruction()
    {
        // The callback runs inside SpendCurrencies for both outcomes; when it fails, the state
        // stays unchanged and a popup may be requested.
        CIGGameState.Instance.SpendCurrencies(PurchasePrice, true, (success, spent) =>
        {
            if (success)
            {
                initialPurchasePrice = spent;
                state = CIGEnums.BuildingState.Constructing;
                // Example: the cinema's 60 finishes after 60 frames of one second at SpeedFactor
                // 1, or after 30 frames at SpeedFactor 2.
                _timeLeft = constructionTime;
                OnConstructionStarted();
            }
        });
    }

    public virtual bool StartUpgrade()
    {
        // At level 0 the base UpgradeTime is activationTime, so an activatable building's first
        // upgrade is its activation.
        _timeLeft = UpgradeTime;
        IsUpgrading = true;
        OnUpgradeStarted();
        return true;
    }

    public void StartDemolish()
    {
        if (state == CIGEnums.BuildingState.Normal && !IsUpgrading)
        {
            state = CIGEnums.BuildingState.Demolishing;
            _timeLeft = demolishTime;
            OnDemolishStarted();
        }
    }

    public void CancelDemolish()
    {
        // Cancelling leaves the countdown as it was, and a later StartDemolish reloads it.
        if (state == CIGEnums.BuildingState.Demolishing)
        {
            state = CIGEnums.BuildingState.Normal;
            OnDemolishCancelled();
        }
    }

    // Ends the running timer at once, as its running out does.
    public void FinishTimer()
    {
        _timeLeft = 0;
        if (IsUpgrading)
        {
            // UpgradeTime is virtual and may depend on CurrentLevel, so it is read before the
            // level rises.
            double upgradedTime = UpgradeTime;
            IsUpgrading = false;
            CurrentLevel++;
            Happiness = happiness;
            OnUpgradeCompleted(upgradedTime);
        }
        else if (state == CIGEnums.BuildingState.Constructing)
        {
            state = CIGEnums.BuildingState.Normal;
            // Example: an activatable building ends at level 0, so Activated is false and
            // Happiness is 0; a non-activatable one ends at level 1 with its full happiness.
            CurrentLevel = activatable ? 0 : 1;
            Happiness = Activated ? happiness : 0;
            OnConstructionCompleted();
        }
        else if (state == CIGEnums.BuildingState.Demolishing)
        {
            Happiness = 0;
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        // Example: at SpeedFactor 2 a one-second frame takes 2 off, so a 30-second activation ends
        // after 15 frames.
        if (IsUpgrading || state == CIGEnums.BuildingState.Constructing || state == CIGEnums.BuildingState.Demolishing)
        {
            _timeLeft -= Time.deltaTime * SpeedFactor;
            // Any overshoot below zero is dropped, because FinishTimer resets the countdown to 0.
            if (_timeLeft <= 0)
            {
                FinishTimer();
            }
        }
    }

    public void OnAfterDeserialize()
    {
        // Unity calls this after it deserializes the fields, and subclasses hook in through
        // OnDeserialized.
        OnDeserialized();
    }

    protected virtual void Awake()
    {
        _renderer = GetComponent<Renderer>();
        // Subscribing through the shared Clickable means that any override of ClickHandler
        // receives every click on this object.
        Clickable.Instance(gameObject).OnClickEvent += ClickHandler;
    }

    protected virtual void OnDestroy()
    {
    }

    protected virtual void ClickHandler(GameObject target)
    {
    }

    protected virtual void OnConstructionStarted()
    {
    }

    protected virtual void OnConstructionCompleted()
    {
    }

    protected virtual void OnUpgradeStarted()
    {
    }

    protected virtual void OnUpgradeCompleted(double upgradedTime)
    {
    }

    protected virtual void OnDemolishStarted()
    {
    }

    protected virtual void OnDemolishCancelled()
    {
    }

    protected virtual void OnUpgradeIconClicked(GameObject go)
    {
    }

    /// <summary>
    /// Reached by name through GridTile's SendMessage when the tile's status changes.
    /// </summary>
    protected virtual void OnGridTileStatusChanged(CIGEnums.Status oldStatus)
    {
    }

    protected virtual void OnDeserialized()
    {
    }
}
