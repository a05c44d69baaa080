using System;

public class PopupState
{
    public string text;
    public Action onConfirm;
    public Action onCancel;
}
