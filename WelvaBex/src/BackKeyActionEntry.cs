/*
 * One back-key stack entry: its callback, its sender and a scene-boundary flag.
 */
using System;

public class BackKeyActionEntry
{
    public object Sender
    {
        get;
        set;
    }

    public bool IsGoBackSceneEntry
    {
        get;
        set;
    }

    public Action BackAction
    {
        get;
        set;
    }
}
