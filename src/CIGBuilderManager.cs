/*
 * Counts building slots. MaxBuildCount is the permanent cranes plus the hired cranes whose end
 * time still lies ahead of the current UTC time. CurrentBuildCount is the number of
 * HappinessBuilding objects that are constructing or upgrading.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IXBERO.Core;

public class CIGBuilderManager : Singleton<CIGBuilderManager>
{
    public int permanentCranes = 1;
    public double expirableCraneSeconds = 3600;

    private readonly List<DateTime> _expirableCraneEnds = new List<DateTime>();

    public int MaxBuildCount
    {
        get
        {
            // Expired ends stay in the list and simply stop counting.
            return permanentCranes + _expirableCraneEnds.Count(end => end > DateTime.UtcNow);
        }
    }

    public int CurrentBuildCount
    {
        get
        {
            return FindObjectsOfType<HappinessBuilding>().Count(building => building.state == CIGEnums.BuildingState.Constructing || building.IsUpgrading);
        }
    }

    // The crane is hired at startTime and expires expirableCraneSeconds later.
    public void AddExpirableCrane(DateTime startTime)
    {
        // startTime should be in UTC, since MaxBuildCount compares the end with DateTime.UtcNow.
        _expirableCraneEnds.Add(startTime.AddSeconds(expirableCraneSeconds));
    }
}
