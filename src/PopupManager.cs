using System;
using System.Collections.Generic;
using IXBERO.Core;

public class PopupManager : Singleton<PopupManager>
{
    private readonly List<PopupState> _popups = new List<PopupState>();

    public PopupState OpenPopup
    {
        get
        {
            return _popups.Count > 0 ? _popups[0] : null;
        }
    }

    // The popup opens ahead of any queued ones.
    public void RequestFirstPopup<T>(Action<PopupState> setup) where T : PopupState, new()
    {
        T popup = new T();
        setup(popup);
        _popups.Insert(0, popup);
    }

    public void ShowTooMuchParallelBuildsPopup(Action onConfirm, Action onCancel, Currencies cost)
    {
        RequestFirstPopup<PopupState>((popup) => {
            popup.text = string.Format(Localization.Get("too_much_parallel_builds", true), CIGUtilities.LocalizedString(cost));
            popup.onConfirm = onConfirm;
            popup.onCancel = onCancel;
        });
    }

    public void ClosePopup(bool confirm)
    {
        PopupState popup = OpenPopup;
        _popups.RemoveAt(0);
        Action action = confirm ? popup.onConfirm : popup.onCancel;
        if (action != null)
        {
            action();
        }
    }
}
