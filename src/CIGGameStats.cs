/*
 * Keeps game-wide counters and answers per-name questions about the buildings in the scene. The
 * counters only change through their Add methods. NumberOf and CashCount search every
 * HappinessBuilding on each call, keeping those whose state is not None and whose CachedName
 * matches.
 */
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;

public class CIGGameStats : Singleton<CIGGameStats>
{
    public Currencies GlobalProfitPerHour { get; set; } = new Currencies();

    public int GlobalBuildingsBuilt { get; private set; }

    public int GoldBuildings { get; private set; }

    public int NumberOfUpgrades { get; private set; }

    public int NumberOfLevel10Upgrades { get; private set; }

    public int NumberOf(string name)
    {
        return PlacedBuildings(name).Count();
    }

    // The copies whose initial price held cash.
    public int CashCount(string name)
    {
        // Contains is true for any non-zero amount, so a price of Cash 400 counts and a gold-only
        // price does not.
        return PlacedBuildings(name).Count(building => building.initialPurchasePrice.Contains("Cash"));
    }

    private IEnumerable<HappinessBuilding> PlacedBuildings(string name)
    {
        // default(BuildingState) is None, so prefabs and buildings not yet started are skipped.
        return FindObjectsOfType<HappinessBuilding>().Where(building => building.state != default(CIGEnums.BuildingState) && building.CachedName == name);
    }

    public void AddGlobalBuildingsBuilt(int count)
    {
        GlobalBuildingsBuilt += count;
    }

    public void AddGoldBuilding()
    {
        GoldBuildings++;
    }

    public void AddNumberOfUpgrades(int count)
    {
        NumberOfUpgrades += count;
    }

    public void AddNumberOfLevel10Upgrades(int count)
    {
        NumberOfLevel10Upgrades += count;
    }
}
