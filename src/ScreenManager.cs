using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the stack of screens. Every screen is a child of this object, inactive until it is pushed
/// or shown. The top screen is active; a covered screen is deactivated, so it gets no Update and
/// one button press cannot act on two screens. The one exception is the GameScreen HUD under the
/// phone screens on top: the phone is drawn over it, so it stays active and keeps hearing events
/// (onRestartGame and onUnpauseGame before the pause phone pops). A menu under a phone popup is
/// covered like any other, so it selects its first button again when the popup pops.
/// </summary>
public class ScreenManager : Singleton<ScreenManager>
{
    public Camera cam3D;
    public Camera camUI;

    // The phone among the children, opened while a phone screen is on the stack; found when first
    // needed, and a manager without one opens nothing.
    private PhoneUI phone;

    // The game image that SetScreenSize scales.
    [SerializeField]
    private RectTransform screenRect;

    private List<UIScreen> stack = new List<UIScreen>();

    // True when the phone was opened without its sound, so it closes without it too.
    private bool phoneQuiet;

    public T Push<T>() where T : UIScreen
    {
        return (T)Push(typeof(T));
    }

    public UIScreen Push(Type type)
    {
        UIScreen screen = FindScreen(type);
        if (screen == null)
        {
            Debug.LogError("ScreenManager has no screen of type " + type.Name);
            return null;
        }

        UIScreen oldTop = GetTop();
        if (oldTop != null && oldTop != screen)
        {
            oldTop.OnLeave(screen);
        }

        // A screen already on the stack moves to the top and gets OnPush again.
        stack.Remove(screen);
        stack.Add(screen);
        UpdateCovered();
        screen.gameObject.SetActive(true);

        if (screen is PhoneUIScreen)
        {
            OpenPhone(((PhoneUIScreen)screen).quietPush);
        }

        screen.OnPush();
        return screen;
    }

    public void Pop()
    {
        UIScreen popped = GetTop();
        if (popped == null)
        {
            return;
        }
        RemoveScreen(popped);
        ReturnToTop(popped);
    }

    /// <summary>
    /// Removes the screen that is T wherever it stands; nothing happens when none is. The phone
    /// screens right above a phone screen go with it (the inbox and message over the pause phone);
    /// any other screen above it stays.
    /// </summary>
    public void Pop<T>() where T : UIScreen
    {
        int index = stack.FindLastIndex(s => s is T);
        if (index < 0)
        {
            return;
        }

        UIScreen target = stack[index];
        UIScreen oldTop = GetTop();
        int last = index;
        if (target is PhoneUIScreen)
        {
            while (last + 1 < stack.Count && stack[last + 1] is PhoneUIScreen)
            {
                last++;
            }
        }
        for (int i = last; i >= index; i--)
        {
            RemoveScreen(stack[i]);
        }

        if (GetTop() != oldTop)
        {
            ReturnToTop(target);
        }
        else
        {
            UpdateCovered();
            ClosePhoneIfDone();
        }
    }

    /// <summary>
    /// Pops every screen above T, which is then on top and active; with inclusive, T goes as well.
    /// Does nothing when T is not on the stack or is already on top.
    /// </summary>
    public void PopAllAbove<T>(bool inclusive) where T : UIScreen
    {
        int index = stack.FindLastIndex(s => s is T);
        if (index < 0)
        {
            return;
        }

        int first = inclusive ? index : index + 1;
        if (first >= stack.Count)
        {
            return;
        }

        UIScreen popped = null;
        for (int i = stack.Count - 1; i >= first; i--)
        {
            popped = stack[i];
            RemoveScreen(popped);
        }
        ReturnToTop(popped);
    }

    public void PopAllScreens()
    {
        while (stack.Count > 0)
        {
            RemoveScreen(GetTop());
        }
        ClosePhoneIfDone();
    }

    /// <summary>
    /// Turns a screen on beside the stack; showing it again runs OnShow again.
    /// </summary>
    public T Show<T>() where T : UIScreen
    {
        T screen = GetScreenInstance<T>();
        screen.gameObject.SetActive(true);
        screen.OnShow();
        return screen;
    }

    public void Hide<T>() where T : UIScreen
    {
        T screen = GetScreenInstance<T>();
        if (screen == null || !screen.gameObject.activeSelf)
        {
            return;
        }
        screen.OnHide();
        screen.gameObject.SetActive(false);
    }

    /// <summary>
    /// Finds the screen of type T among the children, active or not.
    /// </summary>
    public T GetScreenInstance<T>() where T : UIScreen
    {
        return (T)FindScreen(typeof(T));
    }

    public void SetScreenSize(float size)
    {
        if (screenRect != null)
        {
            screenRect.localScale = new Vector3(size, size, 1f);
        }
    }

    private UIScreen FindScreen(Type type)
    {
        foreach (UIScreen screen in GetComponentsInChildren<UIScreen>(true))
        {
            if (screen.GetType() == type)
            {
                return screen;
            }
        }
        return null;
    }

    private UIScreen GetTop()
    {
        if (stack.Count == 0)
        {
            return null;
        }
        return stack[stack.Count - 1];
    }

    private void RemoveScreen(UIScreen screen)
    {
        stack.Remove(screen);
        screen.OnPop();
        screen.gameObject.SetActive(false);
    }

    // The new top is active again and hears which screen left it.
    private void ReturnToTop(UIScreen popped)
    {
        UpdateCovered();
        UIScreen top = GetTop();
        if (top != null)
        {
            top.gameObject.SetActive(true);
            top.OnReturn(popped);
        }
        ClosePhoneIfDone();
    }

    // Every screen under the top is inactive, except the HUD the phone screens on top are drawn over.
    private void UpdateCovered()
    {
        UIScreen top = GetTop();
        UIScreen underPhone = null;
        if (top is PhoneUIScreen || top is PhoneScreen)
        {
            underPhone = stack.FindLast(s => !(s is PhoneUIScreen || s is PhoneScreen)) as GameScreen;
        }
        for (int i = 0; i < stack.Count - 1; i++)
        {
            stack[i].gameObject.SetActive(stack[i] == underPhone);
        }
    }

    private void OpenPhone(bool quiet)
    {
        if (phone == null)
        {
            phone = GetComponentInChildren<PhoneUI>(true);
        }
        if (phone == null || phone.phoneOpen)
        {
            return;
        }
        phoneQuiet = quiet;
        if (quiet)
        {
            // TogglePhone is the phone's silent open.
            phone.SendMessage("TogglePhone");
        }
        else
        {
            phone.OpenPhone();
        }
    }

    private void ClosePhoneIfDone()
    {
        if (phone == null || !phone.phoneOpen || stack.Exists(s => s is PhoneUIScreen))
        {
            return;
        }
        if (phoneQuiet)
        {
            phone.SendMessage("TogglePhone");
        }
        else
        {
            phone.ClosePhone();
        }
    }
}
