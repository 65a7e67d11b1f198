/*
 * Keeps a static, last-in-first-out list of back-key callbacks. SetBackKeyPressed only counts a
 * press. UpdateBackKeyPressed later drains that count and calls BackKeyPressed once per press.
 * Each such call pops and runs the newest entry, or opens a quit confirmation when the list is
 * empty. Entries can be dropped by sender, or from the top down to the nearest go-back-scene
 * entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class BackKeyManager
{
    // Back Key 栈 (在Back Key被压住的时候执行)
    static List<BackKeyActionEntry> _actionStack = new List<BackKeyActionEntry>();

    /// <summary>
    /// Presses counted by SetBackKeyPressed that UpdateBackKeyPressed has not yet handled.
    /// </summary>
    static int backKeys = 0;

    public static int BackActionCount
    {
        get
        {
            return _actionStack.Count;
        }
    }

    internal static void InsertBackKeyAction(object sender, Action action)
    {
        InsertBackKeyAction(sender, action, false);
    }

    internal static void InsertBackKeyAction(object sender, Action action, bool goBackScene)
    {
        if (action != null)
        {
            _actionStack.Add(new BackKeyActionEntry
            {
                BackAction = action,
                IsGoBackSceneEntry = goBackScene,
                Sender = sender
            });
        }
    }

    /// <summary>
    /// Pops entries from the top until the newest one is a go-back-scene entry, which stays; with
    /// an empty list nothing happens.
    /// </summary>
    internal static void ClearThisSceneActions()
    {
        while (_actionStack.Count > 0)
        {
            BackKeyActionEntry entry = _actionStack.Last();
            if (entry.IsGoBackSceneEntry)
            {
                break;
            }
            else
            {
                _actionStack.Remove(entry);
            }
        }
    }

    internal static void RemoveSenderBackKeyActions(object sender)
    {
        // Sender is compared by reference, and i-- makes the loop recheck the index the next entry
        // slid into after RemoveAt.
        for (int i = 0; i < _actionStack.Count; i++)
        {
            if (_actionStack[i].Sender == sender)
            {
                _actionStack.RemoveAt(i);
                i--;
            }
        }
    }


    internal static bool BackKeyPressed()
    {
        if (_actionStack.Count > 0)
        {
            BackKeyActionEntry entry = _actionStack.Last();

            // The entry is removed before its action runs, so entries the action inserts land
            // above the remaining ones.
            _actionStack.Remove(entry);
            entry.BackAction();
            return true;
        }
        else
        {
            // With nothing left to pop, a quit dialog is shown and the method returns false.
            UIWindowController.CreateWindow("MessageBox", new MessageBoxData("Quit Game?", "Now you really want to quit this game?",
                new MessageBoxButtonData() { Name = "Yes", CallBack = (data) => { Application.Quit(); } },
                new MessageBoxButtonData("No"))
            );
        }

        return false;
    }

    internal static void UpdateBackKeyPressed()
    {
        while (backKeys > 0)
        {
            backKeys--;
            BackKeyPressed();
        }
    }

    public static void SetBackKeyPressed()
    {
        backKeys++;
    }
}
