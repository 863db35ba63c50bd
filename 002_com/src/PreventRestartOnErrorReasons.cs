/*
 * Set of reasons to skip restarting after an error; None is zero.
 */
using System;

[Flags]
public enum PreventRestartOnErrorReasons
{
    None = 0,
    Editor = 1
}
