/*
 * Base for xUnit tests that share one static scene. Field initializers and the constructor set up
 * each test, and the helpers put cinema copies on the island grid's row 0, advance the host frame
 * by frame and read balances. Dispose tears everything down afterwards.
 */
using System;
using IXBERO.Core;
using IXBEROEngine;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scene is static: each test starts from an empty one, with an island, a road at (4, 0), a
// cinema prefab, and a player at level 10 with 5,000 cash and 50 gold.
public abstract class SceneTest : IDisposable
{
    protected readonly GameObject island = Scene.BuildIsland();
    protected readonly CIGCinema prefab = Scene.BuildCinemaPrefab(false);

    protected SceneTest()
    {
        Scene.BuildRoad(island, 4, 0);
        CIGGameState.Instance.Level = 10;
        CIGGameState.Instance.Balance = new Currencies("Cash", 5000m) + new Currencies("Gold", 50m);
    }

    protected CIGCinema Place(CIGCinema cinemaPrefab, int u)
    {
        // The copy is placed, not the prefab, so one prefab can serve several placements.
        CIGCinema cinema = ((GameObject)UnityEngine.Object.Instantiate(cinemaPrefab.gameObject)).GetComponent<CIGCinema>();
        island.GetComponent<Grid>().PlaceTile(cinema.tile, u, 0);
        return cinema;
    }

    protected CIGCinema Build(CIGCinema cinemaPrefab, int u)
    {
        CIGCinema cinema = Place(cinemaPrefab, u);
        cinema.StartConstruction();
        cinema.FinishTimer();
        return cinema;
    }

    protected static void RunSeconds(int seconds)
    {
        // Each loop runs one frame of length 1, so RunSeconds(3) runs three frames.
        for (int frame = 0; frame < seconds; frame++)
        {
            Host.Frame(1f);
        }
    }

    protected static decimal Balance(string currency)
    {
        return CIGGameState.Instance.Balance.GetValue(currency);
    }

    public void Dispose()
    {
        // Every GameObject is destroyed, not just this test's cinemas, so the next test starts
        // empty.
        foreach (GameObject gameObject in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            UnityEngine.Object.Destroy(gameObject);
        }
        // A test may change this static factor, and it would otherwise carry over into later
        // tests.
        HappinessBuilding.SpeedFactor = 1;
    }
}
