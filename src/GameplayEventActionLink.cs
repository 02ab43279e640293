/*
 * Links an event type or custom name to actions, optionally run asynchronously.
 */
using System;
using UnityEngine;

[Serializable]
public struct GameplayEventActionLink
{
    public GameplayEventType type;
    public string customEventName;
    public ActionObjectList AOL;
    public bool runAsyncronously;
}
