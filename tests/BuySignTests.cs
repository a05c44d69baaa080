using System;
using System.Threading;
using IXBERO.Core;
using IXBEROEngine;
using UnityEngine;
using Xunit;

public class BuySignTests : SceneTest
{
    private readonly CIGBuySign _buySign;

    public BuySignTests()
    {
        _buySign = Scene.BuildBuySign(island);
    }

    [Fact]
    public void ClickingTheBoughtChestCollectsItsGoldOnce()
    {
        _buySign.EnableChest();
        _buySign.Buy(CIGEnums.PlingType.Gold, "Gold", 25m);
        Assert.False(_buySign.sign.enabled);
        Assert.Equal(25m, CIGGameState.Instance.UnprocessedChestGold);

        Host.Click(_buySign.chestGO);
        Host.Click(_buySign.chestGO);
        Assert.Equal(75m, Balance("Gold"));
        Assert.Equal(0m, CIGGameState.Instance.UnprocessedChestGold);
        Assert.Equal(new[] { "Gold 25 at (0.0, 1.5, 0.0)" }, IconManager.Instance.shownPlings);

        for (int frame = 0; frame < 11; frame++)
        {
            Host.Frame(0.1f);
        }
        Assert.False(_buySign.chestGO.activeSelf);
    }

    [Fact]
    public void BuyBeforeEnableChestDoesNothing()
    {
        _buySign.Buy(CIGEnums.PlingType.Gold, "Gold", 25m);
        Assert.True(_buySign.sign.enabled);
        Assert.Equal(0m, CIGGameState.Instance.UnprocessedChestGold);
    }

    [Fact]
    public void ChestSortsAboveTheSignWhenTheTileStatusChanges()
    {
        _buySign.sign.sortingOrder = 7;
        _buySign.tile.CurrentStatus = CIGEnums.Status.Moving;
        Assert.Equal(8, _buySign.chest.sortingOrder);
    }

    [Fact]
    public void ClockTimerRunsOnceWhenDueAndNeverWhenCancelled()
    {
        int runs = 0;
        int cancelledRuns = 0;
        TimerManager.Instance.CreateClockTimer(DateTimeKind.Utc, TimeSpan.FromMilliseconds(30), () => runs++);
        TimerManager.Instance.CreateClockTimer(DateTimeKind.Local, TimeSpan.FromMilliseconds(30), () => cancelledRuns++).Cancel();

        Host.Frame(0.01f);
        Assert.Equal(0, runs);
        Thread.Sleep(50);
        Host.Frame(0.05f);
        Host.Frame(0.01f);
        Assert.Equal(1, runs);
        Assert.Equal(0, cancelledRuns);
    }
}
