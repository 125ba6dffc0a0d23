using System;
using UnityEngine;

/// <summary>
/// Base of the menu panels that show mana (boss rush and endless): open state, Show and Hide, and
/// the OnShow and OnHide events their decorations listen to.
/// </summary>
public abstract class BasePanel_CS : MonoBehaviour
{
    public Action OnShow, OnHide;

    protected bool _isOpen;

    public virtual bool IsOpen
    {
        get { return _isOpen; }
    }

    public virtual void Show()
    {
        _isOpen = true;
        if (OnShow != null) OnShow();
    }

    public virtual void Hide()
    {
        _isOpen = false;
        if (OnHide != null) OnHide();
    }
}
