/*
 * Cinema ad building whose effect lasts 900 seconds; its popup fills the localized
 * watch_video_speed text with 2 and that duration formatted as time left.
 */
using UnityEngine;
using System;
using AlnoRio.Core;

public class CIGCinema : CIGAdBuilding<CinemaAdBuildingEffect>
{
    protected override int DurationInSeconds
    {
        get
        {
            return 900;
        }
    }

    protected override string PopupText
    {
        get
        {
            return String.Format(Localization.Get("watch_video_speed", true), 2d, IXBEROEngine.Formatter.FormatTimeLeft(DurationInSeconds));
        }

    }
}
