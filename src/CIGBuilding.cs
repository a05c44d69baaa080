/*
 * Base class for placeable city buildings. It prices purchases, upgrades and speedups, and reacts
 * to the base class lifecycle callbacks (construction, demolition, upgrade) by granting XP,
 * updating global stats, refreshing the overlay and notifying the vehicle manager of tile changes.
 * Activatable buildings treat level 0 as inactive: they draw in greyscale, open an activation
 * popup on click, and reach level 1 through the upgrade path using activation cost and time. An
 * upgrade sign appears whenever the cash upgrade is affordable; this is rechecked on balance
 * changes through the game-state event subscribed in Awake and removed in OnDestroy, and after
 * construction, upgrades and loading. Happiness changes are passed to the parent island state as
 * differences.
 */
using IXBEROEngine;
using System;
using System.Collections.Generic;
using IXBERO.Core;
using System.Linq;
using IXBERO.Scheduling;
using AlnoRio.Analytics;
using UnityEngine;


public abstract class CIGBuilding : HappinessBuilding
{
    public const string FreeBuildingTypeKey = "building_name";
    private CIGIslandState _islandState;
    /// <summary>
    /// Static, so a missing upgradeSignPrefab is logged once for all buildings rather than once per
    /// instance.
    /// </summary>
    private static bool errorSent;
    private CIGGameState _gameState;
    private CIGGameStats _gameStats;

    public const string MovingArrowIconKey = "MovingArrow";
    public const int MovingArrowIconPriority = 1010;

    public GameObject movingArrowPrefab;
    public Currencies constructionXP;
    public int strictMax = -1;
    
    /// <summary>
    /// Upgrade duration as a percentage of construction or activation time, indexed by target level
    /// minus the activation offset. For example, a non-activatable building going from level 2 to 3
    /// reads index 3, which is 43%.
    /// </summary>
    private readonly int[] _upgradeTimeFactor = { 100, 25, 33, 43, 56, 73, 95, 124, 161, 209, 272 };
    public PCIS.VehicleType spawnsVehicleType = PCIS.VehicleType.None;

    /// <summary>
    /// Must be sorted ascending because it is searched with Array.BinarySearch. The number of
    /// entries at or below the player's level is how many instances may be bought before the price
    /// switches to gold.
    /// </summary>
    public int[] unlockLevels;
    public int maxFacilities;
    public int buildMenuOrdering;
    public Island island;

    public GameObject upgradeSignPrefab;
    public Currencies baseUpgradeCost;
    protected GameObject _upgradeSign;

    public override Currencies PurchasePrice
    {
        get
        {
            // check if this is a free reward
            var reward = Singleton<OngoingRewardManager>.Instance.FindActiveReward((IOngoingReward ongoingReward) => ongoingReward is FreeBuildingReward && ((FreeBuildingReward)ongoingReward).BuildingName == name);
            // An active FreeBuildingReward for this building's name makes it cost nothing; that
            // reward is claimed in OnConstructionStarted.
            if(reward != null && reward.IsActive)
            {
                return new Currencies("Gold", 0.0m);
            }

            Currencies cost = base.PurchasePrice;
            
            // Without unlock levels, neither the switch to gold nor the per-instance gold penalty
            // applies.
            if(unlockLevels.Length == 0)
            {
                return cost;
            }

            // built_num is what CashCount reports for this name; build_num is the rest of its
            // instances, and each of those adds the gold penalty below.
            int built_num = CIGGameStats.Instance.CashCount(name);
            int build_num = CIGGameStats.Instance.NumberOf(name) - built_num;

            //If the base price is not gold only i.e. maxFacilities not met for cash -> special handling

            if (!cost.ContainsPositive("Gold"))
            {
                // level_av counts unlock levels at or below the player's level. With unlockLevels
                // {3, 8, 15}, level 8 is found at index 1, giving 2. Level 10 is not found, and
                // the complement of -3 also gives 2. Level 2 gives 0.
                int idx = Array.BinarySearch(unlockLevels, CIGGameState.Instance.Level);
                int level_av = idx + 1;
                if (idx < 0)
                {
                    level_av = ~idx;
                }
                // Once that many are already counted, the building is only offered for
                // goldCostAtMax gold.
                if (built_num >= level_av)
                {
                    cost = new Currencies("Gold", goldCostAtMax);
                }
            }

            if (cost.ContainsPositive("Gold"))
            {
                // Negative counts are clamped to zero. For example, 3 remaining instances with a
                // penalty of 5 add 15 gold.
                decimal additionalCost = Mathf.Max(0, build_num) * ConstructionCostGoldPenalty;
                cost += new Currencies("Gold", additionalCost);
            }

            return cost;
        }
    }

    public override bool IsUnlocked
    {
        get
        {
            if (!base.IsUnlocked)
            {
                return false;
            }

            // An empty unlockLevels list imposes no level requirement.
            return unlockLevels.Length == 0 || unlockLevels[0] <= CIGGameState.Instance.Level;
        }
    }

    /// <summary>
    /// Returns the next unlockLevel for the building, int.MaxValue if there is no unlockLevel
    /// </summary>
    public int NextUnlockLevel
    {
        get
        {
            if (!IsUnlocked)
            {
                // While locked, the next level is simply the first unlock level.
                return unlockLevels[0];
            }

            // Finds the first unlock level strictly above the player's level. An exact match steps
            // past itself, and a miss uses the insertion point. With {3, 8, 15}, levels 8 and 10
            // both give 15, and level 15 or above gives int.MaxValue.
            int idx = Array.BinarySearch(unlockLevels, CIGGameState.Instance.Level);

            if (idx < 0)
            {
                idx = ~idx;
            }
            else
            {
                ++idx;
            }

            if (idx < unlockLevels.Length)
            {
                return unlockLevels[idx];
            }
            else
            {
                return int.MaxValue;
            }
        }
    }
    
    public override Currencies UpgradeCost
    {
        get
        {
            // For an inactive activatable building the upgrade is its activation, which the base
            // class prices.
            if (activatable && !Activated)
            {
                return base.UpgradeCost;
            }

            // Only the Cash part of baseUpgradeCost is used, scaled by target level over
            // maximumLevel and rounded up. For example, 1000 cash at level 0 with maximumLevel 3
            // gives 1000 * 1 / 3 = 333.33, charged as 334.
            decimal multiplier = baseUpgradeCost.GetValue("Cash");
            multiplier *= CurrentLevel + 1;
            multiplier /= maximumLevel;
            multiplier = Math.Ceiling(multiplier);

            return new Currencies("Cash", multiplier);
        }
    }

    public override int UpgradeTime
    {
        get
        {
            if (activatable && !Activated)
            {
                return base.UpgradeTime;
            }

            int constTime = constructionTime;
            if (activatable)
                constTime = activationTime;

            // Activatable buildings reach level 1 by activation, so their first real upgrade
            // (level 1 to 2) reads index 1, which is 25% of activationTime. Integer division
            // truncates: 73% of 90 seconds gives 65.
            int levelOffset = (activatable) ? -1 : 0;

            return _upgradeTimeFactor[CurrentLevel + 1 + levelOffset] * constTime / 100;
        }
    }

    public long GetSecondsLeft()
    {
        // Adding 1 after truncating to long rounds fractional time up, so a running timer never
        // reports 0. Construction is checked before upgrading. Waiting for demolition reports the
        // full demolishTime, and any other state reports 0.
        if (state == CIGEnums.BuildingState.Constructing)
            return 1 + (long)ConstructionTimeLeft;
        else if (IsUpgrading)
            return 1 + (long)UpgradeTimeLeft;
        else if (state == CIGEnums.BuildingState.Demolishing)
            return 1 + (long)DemolishTimeLeft;
        else if (state == CIGEnums.BuildingState.WaitingForDemolishing)
            return this.demolishTime;
        else
            return 0;
    }

    public virtual decimal SpeedupCostCash
    {
        get
        {
            // At least one minute is always charged, so short timers cost the same cash as a
            // 60-second one.
            return GetSpeedupCostCashForSeconds(Math.Max(60, GetSecondsLeft()));
        }
    }

    public virtual decimal SpeedupCostGold
    {
        get
        {
            // Not clamped here, but the gold formula already charges at least 1 for any duration,
            // including 0.
            return GetSpeedupCostGoldForSeconds(GetSecondsLeft());
        }
    }

    public virtual Currencies SpeedupProfit
    {
        get
        {
            return Currencies.Zero;
        }
    }

    /// <summary>
    /// The prefab is either this object or the prefab this object is instantiated from.
    /// Use the prefab to check for costs since it can be different (eg. postoffice destroyed).
    /// </summary>
    public GameObject Prefab
    {
        get
        {
            if (prefab == null)
            {
                prefab = gameObject;
            }
            return prefab;
        }
    }

    protected GameObject prefab;

    /// <summary>
    /// Gold price to buy a building and finish it at once. A non-gold purchase price is replaced by
    /// goldCostAtMax, then 2 gold plus the gold speedup for the full construction time are added
    /// and the sum is rounded. For example, goldCostAtMax 20 and constructionTime 3600 s gives a
    /// speedup of 2 and a total of 24.
    /// </summary>
    public static Currencies GetImmediateConstructionCost(GameObject prefab)
    {
        CIGBuilding building = prefab.GetComponent<CIGBuilding>();

        if (building == null)
        {
            throw new ArgumentException(string.Format("Prefab {0} does not contain CIGBuilding component.", prefab.name));
        }

        var price = building.PurchasePrice;
        if (!price.ContainsPositive("Gold"))
        {
            price = new Currencies("Gold", building.goldCostAtMax);
        }
        return (price + new Currencies("Gold", 2m + GetSpeedupCostGoldForSeconds(building.constructionTime))).Round();
    }

    public static decimal GetSpeedupCostGoldForSeconds(long seconds)
    {
        // Remaining time is rounded up to whole minutes. Up to 15 minutes costs 1 gold. Beyond
        // that the cost is 1 plus one per full 50 minutes: 16 minutes costs 1, 50 minutes costs 2,
        // and 120 minutes costs 3.
        decimal min = Math.Ceiling(seconds / 60.0m);

        if (min <= 15)
        {
            return 1;
        }
        else
        {
            return Math.Floor(1 + (min / 50));
        }
    }

    public static decimal GetSpeedupCostCashForSeconds(long seconds)
    {
        var stats = CIGGameStats.Instance;
        // Hourly cash profit is floored at 10000 and the price at 750 before tripling. For
        // example, 36000 per hour over 600 s gives 36000 * 600 / 3600 / 10 = 600, raised to 750,
        // so 2250 cash. At the floor profit, 60 seconds gives 17, which also lands on 750.
        decimal profHour =  Math.Max(10000, stats.GlobalProfitPerHour.GetValue("Cash"));
        decimal speedupPrice = Math.Max(750, Math.Ceiling(profHour * seconds / (60.0m*60.0m) / 10.0m));
        return speedupPrice * 3;
    }

    /// <summary>
    /// Places the pling at the horizontal centre and top edge of the building's renderer bounds;
    /// the overloads differ only in how many text values they pass on.
    /// </summary>
    protected void ShowIcon(CIGEnums.PlingType type)
    {
        Vector3 position = _renderer.bounds.center;
        position.y = _renderer.bounds.max.y;
        IconManager.Instance.Show(type, "", position);
    }

    protected void ShowIcon(CIGEnums.PlingType type, string value)
    {
        Vector3 position = _renderer.bounds.center;
        position.y = _renderer.bounds.max.y;
        IconManager.Instance.Show(type, value, position);
    }

    protected void ShowIcon(CIGEnums.PlingType type, string value1, string value2)
    {
        Vector3 position = _renderer.bounds.center;
        position.y = _renderer.bounds.max.y;
        IconManager.Instance.Show(type, value1, value2, position);
    }
    
    protected void ShowIcon(CIGEnums.PlingType type, string value1, string xp1, string xp2)
    {
        Vector3 position = _renderer.bounds.center;
        position.y = _renderer.bounds.max.y;
        IconManager.Instance.Show(type, value1, xp1, xp2, position);
    }

    protected CIGIslandState IslandState
    {
        get
        {
            // Looked up once from the parent hierarchy and then cached.
            if (_islandState == null)
            {
                _islandState = GetComponentInParent<CIGIslandState>();
            }
            return _islandState;
        }
    }

    protected override void ClickHandler(GameObject target)
    {
        base.ClickHandler(target);
        
        // An inactive activatable building opens the activation popup instead of the normal click
        // handling, unless an upgrade (its activation) is already running.
        if (activatable && !Activated && !IsUpgrading)
        {
            // open activate popup
            PopupManager.Instance.RequestFirstPopup<BuildingPopupState>((state) => {
                ((BuildingPopupState)state).SetBuildingAndContent(this, CIGEnums.BuildingPopupContent.Activate);
            });
        }
        else
        {
            // show regular popup
            if (overlayController != null)
            {
                // Clicks are ignored while the building is being demolished or waiting to be
                // demolished.
                if (state != CIGEnums.BuildingState.Demolishing && state != CIGEnums.BuildingState.WaitingForDemolishing && RaldeVioClickManager.IsAvailable)
                {
                    RaldeVioClickManager.Instance.OnClick(overlayController);
                }
            }
            else
            {
                // Should not happen
                Debug.LogError(String.Format("{0}: we should have an overlay controller.", name));
                // Without an overlay controller, the info popup is shown as a fallback after
                // logging.
                PopupManager.Instance.RequestFirstPopup<BuildingPopupState>((state) => {
                    ((BuildingPopupState)state).SetBuildingAndContent(this, CIGEnums.BuildingPopupContent.Info);
                });
            }
        }
    }

    /// <summary>
    /// Gold added per counted instance in PurchasePrice; it is virtual so subclasses can change it.
    /// </summary>
    protected virtual decimal ConstructionCostGoldPenalty
    {
        get
        {
            return CIGVariables.Instance.ConstructionCostGoldPenalty;
        }
    }

    public override List<CIGEnums.BuildingProperty> ShownProperties
    {
        get
        {
            List<CIGEnums.BuildingProperty> displayPropertyList = base.ShownProperties;
            // Construction XP is listed only while the building is in the enum's default state and
            // actually grants XP.
            if (state == default(CIGEnums.BuildingState) && constructionXP.ContainsPositive("XP"))
            {
                displayPropertyList.Add(CIGEnums.BuildingProperty.ConstructionXp);
            }
            return displayPropertyList;
        }
    }

    protected override void OnConstructionStarted()
    {
        base.OnConstructionStarted();

        // check if this is a free reward, and, if so, claim it.
        var reward = Singleton<OngoingRewardManager>.Instance.FindActiveReward((IOngoingReward ongoingReward) => ongoingReward is FreeBuildingReward && ((FreeBuildingReward)ongoingReward).BuildingName == name);
        // Claims the same free reward that made PurchasePrice zero, so later copies are priced
        // normally.
        if (reward != null && reward.IsActive)
        {
            ((FreeBuildingReward)reward).Claim();
        }

        // Activatable buildings receive their construction XP on activation in OnUpgradeStarted
        // instead.
        if (!activatable)
        {
            if (constructionXP.ContainsPositive("XP"))
            {
                CIGGameState.Instance.EarnCurrencies(constructionXP);
                ShowIcon(CIGEnums.PlingType.XP, Formatter.Instance.GameCurrency(constructionXP.GetValue("XP")));
            }

            // Only buildings larger than one grid cell count toward the global built-building and
            // gold-building stats.
            if (tile.gridSizeU * tile.gridSizeV > 1)
            {
                CIGGameStats.Instance.AddGlobalBuildingsBuilt(1);
                if (initialPurchasePrice.ContainsPositive("Gold"))
                {
                    CIGGameStats.Instance.AddGoldBuilding();
                }
            }
        }

        // The tutorial may replace the construction time after the stats are recorded.
        if(CIGTutorialManager.IsAvailable)
            CIGTutorialManager.Instance.OverrideBuildingConstructionTime(this);

        UpdateOverlay();
    }

    protected override void OnConstructionCompleted()
    {
        base.OnConstructionCompleted();

        // Moving arrow disappears when construction completed
        HideMovingArrow();

        // With construction finished, the upgrade sign may now apply.
        CheckUpgradePossible();

        // Found by a scene search on each call; the vehicle manager may be absent, in which case
        // nothing is notified.
        CIGVehicleManager vehicleManager = FindObjectOfType<CIGVehicleManager>();
        if (vehicleManager != null)
        {
            vehicleManager.BuildingStateChanged(tile);
        }
    }

    protected override void OnDemolishStarted()
    {
        base.OnDemolishStarted();

        UpdateOverlay();

        CIGVehicleManager vehicleManager = FindObjectOfType<CIGVehicleManager>();
        if (vehicleManager != null)
        {
            vehicleManager.BuildingStateChanged(tile);
        }
    }

    protected override void OnDemolishCancelled()
    {
        base.OnDemolishCancelled();

        UpdateOverlay();

        CIGVehicleManager vehicleManager = FindObjectOfType<CIGVehicleManager>();
        if (vehicleManager != null)
        {
            vehicleManager.BuildingStateChanged(tile);
        }
    }

    public void UpdateOverlay()
    {
        if (overlayController != null)
        {
            // The overlay refresh is deferred to the next frame through the scheduler and tied to
            // this gameObject.
            Scheduler.Instance.ExecuteNextFrame(gameObject, overlayController.UpdateOverlay);
        }
    }

    public override bool InfoRequiresFrequentRefresh {
        get {
            // Running timers need refreshing; an inactive or default-state building shows static
            // text; anything else defers to the base class.
            if (IsUpgrading ||
                state == CIGEnums.BuildingState.Constructing ||
                state == CIGEnums.BuildingState.Demolishing)
            {
                return true;
            }
            if ((activatable && !Activated) || state == default(CIGEnums.BuildingState))
            {
                return false;
            }
            return base.InfoRequiresFrequentRefresh;
        }
    }

    public override bool CanSpeedup {
        get {
            // Same rules as InfoRequiresFrequentRefresh: timed states can always be sped up,
            // inactive or default-state buildings never can, and otherwise the base class decides.
            if (IsUpgrading ||
                state == CIGEnums.BuildingState.Constructing ||
                state == CIGEnums.BuildingState.Demolishing)
            {
                return true;
            }
            if ((activatable && !Activated) || state == default(CIGEnums.BuildingState))
            {
                return false;
            }
    
            return base.CanSpeedup;
        }
    }

    public override string InfoText()
    {
        if (IsUpgrading)
        {
            double upgradeSeconds = UpgradeTimeLeft;
			// The target level shown is CurrentLevel + 1, minus 1 for activatable buildings whose
			// level 1 came from activation.
			int levelOffset = (activatable) ? -1 : 0;
				
            return string.Format(Localization.Get("upgrading_to_level", true), CurrentLevel + 1 + levelOffset) + "\n" +
                string.Format(Localization.Get("upgrade_time_left", true), Formatter.FormatTimeLeft(upgradeSeconds)) + "\n\n" +
                string.Format(Localization.Get("BUILDING_INFO_SPEED_UP", true), Formatter.Instance.GameCurrency(SpeedupCostGold), Formatter.Instance.GameCurrency(SpeedupCostCash));
        }
        else if (state == CIGEnums.BuildingState.Constructing)
        {
            double buildSeconds = ConstructionTimeLeft;

            return string.Format(Localization.Get("construction_time_left", true), Formatter.FormatTimeLeft(buildSeconds)) + "\n\n" +
                string.Format(Localization.Get("BUILDING_INFO_SPEED_UP", true), Formatter.Instance.GameCurrency(SpeedupCostGold), Formatter.Instance.GameCurrency(SpeedupCostCash));
        }
        else if (state == CIGEnums.BuildingState.Demolishing)
        {
            double destroySeconds = DemolishTimeLeft;

            return string.Format(Localization.Get("destroy_time_left", true), Formatter.FormatTimeLeft(destroySeconds)) + "\n\n" +
                string.Format(Localization.Get("BUILDING_INFO_SPEED_UP", true), Formatter.Instance.GameCurrency(SpeedupCostGold), Formatter.Instance.GameCurrency(SpeedupCostCash));
        }
        else if ((activatable && !Activated) || state == default(CIGEnums.BuildingState))
        {
            string infoText = string.Empty;
            if (tile != null)
            {
                int requiredGridType = tile.requiredGridType;
				// Only grid types 1 to 98 name a required surface. The enum name is lowercased and
				// driedswamp is mapped to swamp to form the surfacetype_ localization key.
				if(requiredGridType > 0 && requiredGridType < 99)
				{
	                string surfaceTypeStr = ((CIGEnums.ElementType)requiredGridType).ToString().ToLower().Replace("driedswamp", "swamp");
	                string requiredTypeName = Localization.Get(string.Format("surfacetype_{0}", surfaceTypeStr), true);
	                infoText = "[b]" + string.Format(Localization.Get("must_be_built_on", true), requiredTypeName) + "[/b]\n";
				}
            }

            if (activatable)
            {
                infoText += string.Format(Localization.Get("activation_cost", true), CIGUtilities.LocalizedString(UpgradeCost), activationTime);
            }
            else
            {
                infoText += Localization.Get("construction_time", true) + ": " + Formatter.FormatTimeLeft(constructionTime);
            }

            // A price containing Cash shows the facility cap; a price without Cash instead reports
            // how many are already built, if any.
            if (!activatable && maxFacilities > 0)
            {
                int built_num = CIGGameStats.Instance.NumberOf(CachedName);

                if (PurchasePrice.Contains("Cash"))
                {
                    infoText += "\n" + string.Format(Localization.Get("building_max_facilities", true), maxFacilities);
                }
                else if(built_num > 0)
                {
                    infoText += "\n" + string.Format(Localization.Get("building_costs_gold_max_facilities", true), built_num);
                }

            }
            
            // Grid size is shown only for a building in the default state.
            if (state == default(CIGEnums.BuildingState) && tile != null)
            {
                infoText += "\n" + Localization.Get("size", true) + ": " + tile.gridSizeU + "x" + tile.gridSizeV;
            }
            
            if (constructionXP.ContainsPositive("XP"))
            {
                infoText += "\n" + Localization.Get("experience", true) + ": " + CIGUtilities.LocalizedString(constructionXP);
            }

            return infoText;
        }

        return base.InfoText();
    }

    public override bool StartUpgrade()
    {
		// The closure reads extraCost when it runs, so setting it to 1 on the busy-builders path
		// makes that confirmation charge one more gold.
		decimal extraCost = 0;
        Currencies cost = UpgradeCost;

        if (CanUpgrade)
        {
            // check for inprogress upgrades when using multiple builders
            Action upgradeCheck = () =>
            {
                cost += new Currencies("Gold", extraCost);
                // Spending is asynchronous. The base upgrade starts only if payment succeeds, and
                // a paid extra builder is recorded as an expirable crane starting at the current
                // UTC time.
                CIGGameState.Instance.SpendCurrencies(cost, true, (succes, spent) =>
                {
    				if (succes)
                    {
                        if (extraCost > 0)
                        {
                            CIGBuilderManager.Instance.AddExpirableCrane(DateTime.UtcNow);
                        }
                        base.StartUpgrade();
                    }
                });
            };

            // With a free builder, payment is attempted at once and true is returned before its
            // result is known. Otherwise the parallel-builds popup offers the same action for one
            // extra gold, and false is returned.
            if (CIGBuilderManager.Instance.CurrentBuildCount < CIGBuilderManager.Instance.MaxBuildCount)
            {
                upgradeCheck();
                return true;
            }
            else
            {
                extraCost = 1;
                Currencies costPenality = new Currencies("Gold", extraCost);
                PopupManager.Instance.ShowTooMuchParallelBuildsPopup(upgradeCheck, null, costPenality);
                return false;
            }
        }

        return false;
    }

    protected override void OnUpgradeStarted()
    {
        // The first upgrade of an inactive activatable building is its activation and grants the
        // construction XP; regular upgrades are counted in the stats instead.
        if (activatable && !Activated)
        {
            if (constructionXP.ContainsPositive("XP"))
            {
                CIGGameState.Instance.EarnCurrencies(constructionXP);
                ShowIcon(CIGEnums.PlingType.XP, Formatter.Instance.GameCurrency(constructionXP.GetValue("XP")));
            }
        }
        else
        {
            CIGGameStats.Instance.AddNumberOfUpgrades(1);
        }

        base.OnUpgradeStarted();

        // Rechecked after the base call, so the now-running upgrade hides the sign.
        CheckUpgradePossible();

        UpdateOverlay();
    }

    protected override void OnUpgradeCompleted(double upgradedTime)
    {
        base.OnUpgradeCompleted(upgradedTime);

        // Counts each upgrade that ends at level 10.
        if (CurrentLevel == 10)
        {
            CIGGameStats.Instance.AddNumberOfLevel10Upgrades(1);
        }

        // Reaching level 1 means activation finished; UseGreyShader is now false, so the normal
        // material and animators return.
        if (activatable && CurrentLevel == 1)
        {
            SetGreyShader(UseGreyShader);
        }        

        CheckUpgradePossible();
    }
    
    public override int Happiness
    {
        get
        {
            return base.Happiness;
        }
        protected set
        {
            // Only the difference is sent to the island, so its total is adjusted by this
            // building's change rather than reset. An unchanged value sends nothing.
            int diff = value - base.Happiness;
            base.Happiness = value;
            if (diff != 0)
            {
                IslandState.AddHappiness(diff);
            }
        }
    }

    protected override void OnUpgradeIconClicked(GameObject go)
    {
        base.OnUpgradeIconClicked(go);
        // Clicking the upgrade sign behaves like clicking the building itself.
        ClickHandler(go);
    }

    private void SetGreyShader(bool enabled)
    {
        Material mat;
        if (enabled)
        {
            // A new material is created on every call. Greyscale also stops both animators so the
            // inactive building appears still; the default shader restarts them.
            mat = new Material(Shader.Find ("Sprites/Greyscale"));
            if (animator != null)
            {
                animator.enabled = false;
            }
            if (bottomAnimator != null)
            {
                bottomAnimator.enabled = false;
            }
        }
        else
        {
			mat = new Material(Shader.Find ("Sprites/Default"));
            if (animator != null)
            {
                animator.enabled = true;
            }
            if (bottomAnimator != null)
            {
                bottomAnimator.enabled = true;
            }
        }
		tile.spriteRenderer.material = mat;
        if (tile.bottomRenderer != null)
        {
            tile.bottomRenderer.material = mat;
        }
    }

    protected virtual bool UseGreyShader
    {
        get
        {
            return activatable && CurrentLevel == 0;
        }
    }

    protected void ShowUpgradeSign()
    {
        if (_upgradeSign == null)
        {
            if (upgradeSignPrefab == null)
            {
                if (!errorSent)
                {
                    Debug.LogError(String.Format("Building {0} has no upgradeSignPrefab", name));
                    errorSent = true;
                }
                return;
            }
            // The sign is created once and parented to the building. Its click and tile-transform
            // subscriptions are made only here, so repeated calls do not add handlers.
            _upgradeSign = (GameObject)Instantiate(upgradeSignPrefab);
            _upgradeSign.transform.parent = this.transform;
            Clickable.Instance(_upgradeSign).OnClickEvent += OnUpgradeIconClicked;
            tile.DidUpdateTransformEvent += DidUpdateTileTransform;
        }
        
        _upgradeSign.SetActive(true);
        // Resets the sign to the building's origin and draws it one sorting step above the tile
        // sprite.
        _upgradeSign.transform.localPosition = Vector3.zero;

        SpriteRenderer spriteRenderer = _upgradeSign.GetComponent<SpriteRenderer>();
        if (spriteRenderer != null)
        {
            spriteRenderer.sortingOrder = tile.spriteRenderer.sortingOrder + 1;
        }
    }

    protected void HideUpgradeSign()
    {
        if (_upgradeSign != null)
        {
            _upgradeSign.SetActive(false);
        }
    }

    public PCIS.RoadType GetClosestRoadType()
    {
        // Returns the road type of the first neighbour tile with a Road component, in the grid's
        // enumeration order, or None when no neighbour is a road.
        foreach(GridTile neighbour in tile.Element.Grid.GetNeighbourTiles(tile))
        {
            if(neighbour.GetComponent<Road>() != null)
            {
                return neighbour.GetComponent<Road>().RoadType;
            }
        }
        return PCIS.RoadType.None;
    }

    protected void DidUpdateTileTransform(GridTile tile)
    {
        // Reapplies the one-step-above sorting order whenever the tile reports a transform update.
        if (_upgradeSign != null)
        {
            SpriteRenderer spriteRenderer = _upgradeSign.GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sortingOrder = tile.spriteRenderer.sortingOrder + 1;
            }
        }
    }

    protected void OnGameStateValueChanged(string key, object oldValue, object newValue)
    {
        // Only balance changes can alter affordability, so other keys are ignored.
        if (key == "EarnedBalance" || key == "GiftedBalance")
        {
            CheckUpgradePossible();
        }
    }

    protected void CheckUpgradePossible()
    {
        // check for state because upgrade cost may not be accurate.
        if (!CIGGameState.IsAvailable || CIGGameState.Instance.Level < 10)
        {
            HideUpgradeSign();
            return;
        }

        bool upgradeable = false;
        // Requires a normal, active, not-maxed, idle building that CanUpgrade; only the Cash part
        // of the cost is compared with the Cash balance.
        if (state == CIGEnums.BuildingState.Normal &&
            (!activatable || Activated) &&
            CurrentLevel < maximumLevel &&
            !IsUpgrading &&
            CanUpgrade)
        {
            decimal balance = CIGGameState.Instance.Balance.GetValue("Cash");
            upgradeable = UpgradeCost.GetValue("Cash") <= balance;
        }

        if (upgradeable)
        {
            ShowUpgradeSign();
        }
        else
        {
            HideUpgradeSign();
        }
    }

    public void ShowMovingArrow()
    {
        // Registered under a fixed key so HideMovingArrow can remove exactly this icon.
        GridTileIcon.Instance(this).SetIcon(
            MovingArrowIconKey,
            CIGEnums.BuildingIcon.MoveArrow,
            movingArrowPrefab,
            MovingArrowIconPriority);
    }

    public void HideMovingArrow()
    {
        GridTileIcon.Instance(this).RemoveIcon(MovingArrowIconKey);
    }

    protected override void Awake()
    {
        base.Awake();

        // Keeps the upgrade sign in step with balance changes; this is undone in OnDestroy.
        CIGGameState.Instance.ValueChangedEvent += OnGameStateValueChanged;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The game state may already be gone when the building is destroyed, in which case
        // unsubscribing is skipped.
        if (CIGGameState.IsAvailable)
        {
            CIGGameState.Instance.ValueChangedEvent -= OnGameStateValueChanged;
        }
    }

    protected override void OnGridTileStatusChanged(CIGEnums.Status oldStatus)
    {
        base.OnGridTileStatusChanged(oldStatus);

        // The arrow shows while moving or previewing and is removed only when leaving one of those
        // statuses, not on other transitions.
        if (tile.CurrentStatus == CIGEnums.Status.Moving ||
            tile.CurrentStatus == CIGEnums.Status.Preview)
        {
            ShowMovingArrow();
        }
        else if (oldStatus == CIGEnums.Status.Moving ||
            oldStatus == CIGEnums.Status.Preview)
        {
            HideMovingArrow();
        }
    }

    protected override void OnDeserialized()
    {
        base.OnDeserialized();

        // After loading, reapplies the greyscale look for inactive buildings, rechecks the upgrade
        // sign, and refreshes the overlay when a timer is running.
        if (UseGreyShader)
        {
            SetGreyShader(true);
        }
        
        CheckUpgradePossible();

        if (IsUpgrading ||
            state == CIGEnums.BuildingState.Constructing ||
            state == CIGEnums.BuildingState.Demolishing)
        {
            UpdateOverlay();
        }
    }
}
