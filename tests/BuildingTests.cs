using System;
using System.IO;
using System.Linq;
using IXBERO.Core;
using IXBEROEngine;
using UnityEngine;
using Xunit;

public class BuildingTests : SceneTest
{
    private int IslandHappiness
    {
        get { return island.GetComponent<CIGIslandState>().Happiness; }
    }

    [Fact]
    public void ShopPriceIsCashWhileTheLevelAllowsThenGoldWithPenaltyOrFree()
    {
        Assert.Equal(400m, prefab.PurchasePrice.GetValue("Cash"));
        Build(prefab, 0);
        Build(prefab, 6);
        Assert.Equal(20m, prefab.PurchasePrice.GetValue("Gold"));
        Build(prefab, 10);
        Assert.Equal(22m, prefab.PurchasePrice.GetValue("Gold"));
        OngoingRewardManager.Instance.rewards.Add(new FreeBuildingReward("Cinema"));
        Assert.Equal(0m, prefab.PurchasePrice.GetValue("Gold"));
    }

    [Fact]
    public void UnlockingFollowsThePlayersLevel()
    {
        CIGGameState.Instance.Level = 2;
        Assert.False(prefab.IsUnlocked);
        Assert.Equal(3, prefab.NextUnlockLevel);
        CIGGameState.Instance.Level = 8;
        Assert.True(prefab.IsUnlocked);
        Assert.Equal(15, prefab.NextUnlockLevel);
        CIGGameState.Instance.Level = 15;
        Assert.Equal(int.MaxValue, prefab.NextUnlockLevel);
    }

    [Fact]
    public void ImmediateConstructionCostsGoldAndNeedsABuilding()
    {
        Assert.Equal(23m, CIGBuilding.GetImmediateConstructionCost(prefab.gameObject).GetValue("Gold"));
        Assert.Throws<ArgumentException>(() => CIGBuilding.GetImmediateConstructionCost(new GameObject("Tree")));
    }

    [Fact]
    public void ConstructionPaysGrantsXpAndEndsStandingOnTheIsland()
    {
        CIGCinema cinema = Place(prefab, 2);
        cinema.tile.CurrentStatus = CIGEnums.Status.Preview;
        cinema.StartConstruction();
        Assert.Equal(4600m, Balance("Cash"));
        Assert.Equal(12m, Balance("XP"));
        Assert.StartsWith("XP 12 at", IconManager.Instance.shownPlings.Single());
        Assert.Equal(1, CIGGameStats.Instance.GlobalBuildingsBuilt);
        RunSeconds(60);
        Assert.Null(GridTileIcon.Instance(cinema).shownIcon);
        Assert.Contains(cinema, island.GetComponent<CIGVehicleManager>().spawningBuildings);
        Assert.Equal(15, IslandHappiness);
    }

    [Fact]
    public void ConstructionBeyondTheBalanceSpendsNothingAndSaysSo()
    {
        CIGGameState.Instance.Balance = new Currencies("Cash", 399m);
        CIGCinema cinema = Place(prefab, 2);
        cinema.StartConstruction();
        Assert.Equal(CIGEnums.BuildingState.None, cinema.state);
        Assert.Equal(399m, Balance("Cash"));
        Assert.Equal("Not enough for 400 Cash", PopupManager.Instance.OpenPopup.text);
    }

    [Fact]
    public void ConstructionClaimsAFreeRewardAndIsCutShortInATutorial()
    {
        FreeBuildingReward reward = new FreeBuildingReward("Cinema");
        OngoingRewardManager.Instance.rewards.Add(reward);
        CIGTutorialManager.Instance.constructionTime = 5;
        CIGCinema cinema = Place(prefab, 2);
        cinema.StartConstruction();
        Assert.False(reward.IsActive);
        Assert.Equal(5000m, Balance("Cash"));
        Assert.Equal(5d, cinema.ConstructionTimeLeft);
    }

    [Fact]
    public void UpgradePaysByLevelAndWithEveryBuilderBusyHiresOneForAGold()
    {
        CIGCinema cinema = Build(prefab, 2);
        Assert.True(cinema.StartUpgrade());
        Assert.Equal(4400m, Balance("Cash"));
        Assert.StartsWith("Upgrading to level 2\nTime left: 0:19\n", cinema.InfoText());
        Assert.Equal(1, CIGGameStats.Instance.NumberOfUpgrades);
        cinema.FinishTimer();
        cinema.CurrentLevel = 9;
        Place(prefab, 6).StartConstruction();
        Assert.False(cinema.StartUpgrade());
        Assert.Equal("All builders are busy. Hire one more for 1 Gold?", PopupManager.Instance.OpenPopup.text);
        PopupManager.Instance.ClosePopup(true);
        Assert.Equal(3000m, Balance("Cash"));
        Assert.Equal(49m, Balance("Gold"));
        Assert.Equal(2, CIGBuilderManager.Instance.MaxBuildCount);
        cinema.FinishTimer();
        Assert.Equal(1, CIGGameStats.Instance.NumberOfLevel10Upgrades);
    }

    [Fact]
    public void AnActivatableCinemaIsGreyUntilItsConfirmedActivationEnds()
    {
        CIGCinema cinema = Build(Scene.BuildCinemaPrefab(true), 2);
        Assert.Equal("Sprites/Greyscale", cinema.tile.spriteRenderer.material.shader.name);
        Assert.False(cinema.animator.enabled);
        Host.Click(cinema.gameObject);
        Assert.Contains("Activation costs 100 Cash and takes 30 seconds", PopupManager.Instance.OpenPopup.text);
        PopupManager.Instance.ClosePopup(true);
        Assert.Equal(4500m, Balance("Cash"));
        Assert.Equal(12m, Balance("XP"));
        RunSeconds(30);
        Assert.Equal("Sprites/Default", cinema.tile.spriteRenderer.material.shader.name);
        Assert.True(cinema.animator.enabled);
        Assert.Equal(15, IslandHappiness);
    }

    [Fact]
    public void SpeedupIsPricedByTimeLeftAndPayingFinishesTheTimer()
    {
        CIGCinema cinema = Place(prefab, 2);
        cinema.StartConstruction();
        Assert.EndsWith("\n\nSpeed up for 1 gold or 2,250 cash", cinema.InfoText());
        BuildingPopupState popup = new BuildingPopupState();
        popup.SetBuildingAndContent(cinema, CIGEnums.BuildingPopupContent.Info);
        popup.Speedup("Cash");
        Assert.Equal(CIGEnums.BuildingState.Normal, cinema.state);
        Assert.Equal(2350m, Balance("Cash"));
        cinema.StartDemolish();
        popup.Speedup("Gold");
        Assert.True(cinema == null);
        Assert.Equal(49m, Balance("Gold"));
        Assert.Equal(3m, CIGBuilding.GetSpeedupCostGoldForSeconds(7200));
        CIGGameStats.Instance.GlobalProfitPerHour = new Currencies("Cash", 100000m);
        Assert.Equal(30000m, CIGBuilding.GetSpeedupCostCashForSeconds(3600));
    }

    [Fact]
    public void ClickSelectsTheOverlayOrOpensTheInfoPopupWithoutOne()
    {
        CIGCinema cinema = Place(prefab, 2);
        cinema.StartConstruction();
        Host.Click(cinema.gameObject);
        Assert.Same(cinema.overlayController, RaldeVioClickManager.Instance.SelectedOverlay);
        Assert.StartsWith("Construction time left: 1:00", cinema.overlayController.infoText);
        Host.Click(cinema.gameObject);
        Assert.Null(RaldeVioClickManager.Instance.SelectedOverlay);
        StringWriter error = new StringWriter();
        Console.SetError(error);
        cinema.overlayController = null;
        Host.Click(cinema.gameObject);
        Assert.StartsWith("Construction time left: 1:00", PopupManager.Instance.OpenPopup.text);
        Assert.Contains("Cinema: we should have an overlay controller.", error.ToString());
    }

    [Fact]
    public void DemolishCanBeCancelledAndOnceFinishedTakesTheCinemaAway()
    {
        CIGCinema cinema = Build(prefab, 2);
        CIGVehicleManager vehicles = island.GetComponent<CIGVehicleManager>();
        cinema.StartDemolish();
        Assert.Empty(vehicles.spawningBuildings);
        Host.Frame(0f);
        Assert.StartsWith("Demolish time left: 0:20", cinema.overlayController.infoText);
        cinema.CancelDemolish();
        Assert.Contains(cinema, vehicles.spawningBuildings);
        cinema.StartDemolish();
        RunSeconds(20);
        Assert.True(cinema == null);
        Assert.Equal(0, IslandHappiness);
    }

    [Fact]
    public void InfoTextInTheShopAndWhileInactive()
    {
        prefab.tile.requiredGridType = (int)CIGEnums.ElementType.DriedSwamp;
        Assert.Equal("[b]Must be built on swamp[/b]\nConstruction time: 1:00\nMax. 3 facilities for cash\nSize: 2x2\nExperience: 12 XP", prefab.InfoText());
        Build(prefab, 0);
        Build(prefab, 6);
        Assert.Contains("\nYou have 2 already: more cost gold\n", prefab.InfoText());
        CIGCinema inactive = Build(Scene.BuildCinemaPrefab(true), 10);
        Assert.Equal("[b]Must be built on grass[/b]\nActivation costs 100 Cash and takes 30 seconds\nExperience: 12 XP", inactive.InfoText());
        Assert.Equal("1:02:05", Formatter.FormatTimeLeft(3725));
    }

    [Fact]
    public void UpgradeSignShowsFromLevelTenWhileTheCashCoversTheUpgrade()
    {
        CIGCinema cinema = Build(prefab, 2);
        Func<SpriteRenderer> sign = () => UnityEngine.Object.FindObjectsOfType<SpriteRenderer>().SingleOrDefault(r => r.transform.parent == cinema.transform);
        Assert.NotNull(sign());
        CIGGameState.Instance.Balance = new Currencies("Cash", 100m);
        Assert.Null(sign());
        CIGGameState.Instance.Balance = new Currencies("Cash", 200m);
        island.GetComponent<Grid>().PlaceTile(cinema.tile, 6, 3);
        Assert.Equal(-8, sign().sortingOrder);
        Host.Click(sign().gameObject);
        Assert.Same(cinema.overlayController, RaldeVioClickManager.Instance.SelectedOverlay);
        CIGGameState.Instance.Level = 9;
        CIGGameState.Instance.EarnCurrencies(new Currencies("Cash", 1m));
        Assert.Null(sign());
    }

    [Fact]
    public void MovingArrowShowsWhileTheTileIsMoved()
    {
        CIGCinema cinema = Build(prefab, 2);
        cinema.tile.CurrentStatus = CIGEnums.Status.Moving;
        Assert.Equal("MovingArrow", GridTileIcon.Instance(cinema).shownIcon.name);
        cinema.tile.CurrentStatus = CIGEnums.Status.None;
        Assert.Null(GridTileIcon.Instance(cinema).shownIcon);
    }

    [Fact]
    public void ClosestRoadTypeIsTheRoadBesideTheCinema()
    {
        Assert.Equal(PCIS.RoadType.Street, Place(prefab, 2).GetClosestRoadType());
        Assert.Equal(PCIS.RoadType.None, Place(prefab, 6).GetClosestRoadType());
    }

    [Fact]
    public void ShownPropertiesHoldConstructionXpOnlyInTheShop()
    {
        Assert.Equal(new[] { CIGEnums.BuildingProperty.Happiness, CIGEnums.BuildingProperty.ConstructionXp }, prefab.ShownProperties);
        Assert.Equal(new[] { CIGEnums.BuildingProperty.Happiness }, Build(prefab, 2).ShownProperties);
    }

    [Fact]
    public void IslandHappinessSumsItsBuildings()
    {
        Build(prefab, 2);
        Build(prefab, 6);
        Assert.Equal(30, IslandHappiness);
    }

    [Fact]
    public void AWatchedVideoRunsBuildingTimersTwiceAsFast()
    {
        CIGCinema cinema = Build(prefab, 2);
        Host.Click(cinema.gameObject);
        Assert.Equal("Watch a video: all buildings build 2x as fast for 15:00", PopupManager.Instance.OpenPopup.text);
        PopupManager.Instance.ClosePopup(true);
        Host.Click(cinema.gameObject);
        Assert.Null(PopupManager.Instance.OpenPopup);
        CIGCinema other = Place(prefab, 6);
        other.StartConstruction();
        RunSeconds(30);
        Assert.Equal(CIGEnums.BuildingState.Normal, other.state);
    }
}
