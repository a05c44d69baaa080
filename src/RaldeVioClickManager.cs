using IXBERO.Core;

public class RaldeVioClickManager : Singleton<RaldeVioClickManager>
{
    public BuildingOverlayController SelectedOverlay { get; private set; }

    // A second click on the selected overlay closes it.
    public void OnClick(BuildingOverlayController overlay)
    {
        if (SelectedOverlay == overlay)
        {
            SelectedOverlay = null;
            return;
        }
        SelectedOverlay = overlay;
        overlay.UpdateOverlay();
    }
}
