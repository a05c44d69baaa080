/*
 * Runs a scripted session against a scene built in code and prints the state after each step. The
 * first part enables the buy sign's chest, calls Buy with 25 gold, taps the chest twice and steps
 * frames through the fade. The second part sets a saved level and balance, lays a road and builds
 * a cinema prefab, then prints its shop figures. A placed copy of the cinema is then taken through
 * construction, activation and upgrade, with timed frames, taps and popup closes between the
 * prints.
 */
using System;
using IXBERO.Core;
using IXBEROEngine;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        GameObject island = Scene.BuildIsland();
        CIGBuySign buySign = Scene.BuildBuySign(island);

        Console.WriteLine("The player buys the plot; its sign hides a chest of 25 gold.");
        buySign.EnableChest();
        buySign.Buy(CIGEnums.PlingType.Gold, "Gold", 25m);
        Host.Frame(0.1f);
        PrintChest();
        Console.WriteLine("The player taps the chest, then taps it again.");
        Host.Click(buySign.chestGO);
        Host.Click(buySign.chestGO);
        PrintChest();
        // Twelve frames of 0.1 add up to 1.2 of frame time before the chest's shown state is read.
        for (int frame = 0; frame < 12; frame++)
        {
            Host.Frame(0.1f);
        }
        Console.WriteLine("After the fade the chest is shown: " + buySign.chestGO.activeSelf);

        // The player's saved level and balance, as a load sets them.
        CIGGameState.Instance.Level = 10;
        // Currencies + joins the names of both sides, so the balance holds Cash 2000 and Gold 30;
        // assigning it goes through the Balance setter, which raises ValueChangedEvent.
        CIGGameState.Instance.Balance = new Currencies("Cash", 2000m) + new Currencies("Gold", 30m);
        // The road sits on cell (4, 2), next to where the cinema is placed below.
        Scene.BuildRoad(island, 4, 2);
        CIGCinema prefab = Scene.BuildCinemaPrefab(true);
        Console.WriteLine(string.Format("\nIn the shop the cinema costs {0} (built at once {1}), unlocked: {2}, next unlock at level {3}.",
            CIGUtilities.LocalizedString(prefab.PurchasePrice), CIGUtilities.LocalizedString(CIGBuilding.GetImmediateConstructionCost(prefab.gameObject)),
            prefab.IsUnlocked, prefab.NextUnlockLevel));
        Print("Shop", prefab);

        // The copy is the building that gets placed and built, while the prefab stays unplaced
        // with state None.
        CIGCinema cinema = ((GameObject)UnityEngine.Object.Instantiate(prefab.gameObject)).GetComponent<CIGCinema>();
        // The 2 x 2 footprint covers cells (2,2) to (3,3), so the road at (4,2) lies on the ring
        // of cells that Grid.GetNeighbourTiles scans.
        island.GetComponent<Grid>().PlaceTile(cinema.tile, 2, 2);
        cinema.StartConstruction();
        Print("Placed beside the road, construction started", cinema);
        RunSeconds(30);
        Print("After 30 seconds", cinema);
        RunSeconds(30);
        Print("Built", cinema);
        Host.Click(cinema.gameObject);
        Print("Tapped", cinema);
        PopupManager.Instance.ClosePopup(true);
        Print("Activation confirmed", cinema);
        RunSeconds(30);
        Print("Active", cinema);
        Host.Click(cinema.gameObject);
        Print("Tapped again", cinema);
        PopupManager.Instance.ClosePopup(true);
        cinema.StartUpgrade();
        Print("Video watched, upgrade started", cinema);
        RunSeconds(2);
        Print("Two seconds later", cinema);
    }

    /// <summary>
    /// Passes 1f per frame, so RunSeconds(30) makes thirty Host.Frame calls.
    /// </summary>
    private static void RunSeconds(int seconds)
    {
        for (int frame = 0; frame < seconds; frame++)
        {
            Host.Frame(1f);
        }
    }

    private static void PrintChest()
    {
        // GetValue reads 0 when the balance has no Gold entry, and the plings are joined with ";
        // ".
        Console.WriteLine(string.Format("  gold balance: {0}, unprocessed chest gold: {1}, plings shown: {2}", CIGGameState.Instance.Balance.GetValue("Gold"),
            CIGGameState.Instance.UnprocessedChestGold, string.Join("; ", IconManager.Instance.shownPlings)));
    }

    private static void Print(string step, CIGCinema cinema)
    {
        PopupState popup = PopupManager.Instance.OpenPopup;
        // Newlines in the popup and info text become " | " so that each field prints on one line;
        // with no open popup the column reads "none".
        Console.WriteLine(string.Format("{0}:\n  state {1}, level {2}, balance {3}, island happiness {4}\n  popup: {5}\n  info: {6}", step, cinema.state,
            cinema.CurrentLevel, CIGUtilities.LocalizedString(CIGGameState.Instance.Balance), UnityEngine.Object.FindObjectOfType<CIGIslandState>().Happiness,
            popup == null ? "none" : popup.text.Replace("\n", " | "), cinema.InfoText().Replace("\n", " | ")));
    }
}
