/*
 * Adds a video reward to a building. A tap on a built, activated building with no effect running
 * requests a popup whose confirmation plays a video. A watched video creates and begins a new T,
 * and a clock timer of DurationInSeconds later ends it and clears the slot.
 */
using System;
using AlnoRio.Core;
using IXBERO.Core;
using UnityEngine;

public abstract class CIGAdBuilding<T> : CIGBuilding where T : AdBuildingEffect, new()
{
    /// <summary>
    /// Null while no effect runs; while it is set, taps offer no video.
    /// </summary>
    private T _effect;

    protected abstract int DurationInSeconds { get; }

    protected abstract string PopupText { get; }

    // A built, active building with no effect running also offers the video.
    protected override void ClickHandler(GameObject target)
    {
        // The base handler runs first, and the video offer is only requested after it.
        base.ClickHandler(target);

        if (state == CIGEnums.BuildingState.Normal && Activated && _effect == null)
        {
            PopupManager.Instance.RequestFirstPopup<PopupState>((popup) => {
                popup.text = PopupText;
                popup.onConfirm = WatchVideo;
            });
        }
    }

    private void WatchVideo()
    {
        VideoAds.PlayVideo((watched) =>
        {
            if (watched)
            {
                _effect = new T();
                _effect.Begin();
                TimerManager.Instance.CreateClockTimer(DateTimeKind.Utc, TimeSpan.FromSeconds(DurationInSeconds), () =>
                {
                    _effect.End();
                    _effect = null;
                });
            }
        });
    }
}
