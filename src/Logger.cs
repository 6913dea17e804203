/*
 * Defers error messages: each LogError call records the current stack trace and queues a closure,
 * and Update later runs every queued closure in order, writing to the Unity console. Log and
 * LogWarning discard their text. Create builds a GameObject, kept across scene loads, that hosts
 * this component.
 */
using System;
using System.Collections.Generic;
using Zentenex.Helper;
using UnityEngine;

public class Logger : MonoBehaviour, ISyrinoLogger
{
    private static readonly string BeginStackTrace = Environment.NewLine + "StackTrace:";
    private Queue<Action> _messages;

    public int MaxStackSize = 50;

    public void Awake()
    {
        _messages = new Queue<Action>();
    }

    public void Update()
    {
        if (_messages == null)
        {
            _messages = new Queue<Action>();
        }
        while (_messages.Count > 0)
        {
            Action action = _messages.Dequeue();
            if (action != null)
            {
                action();
            }
        }
    }

    public void Log(string text)
    {
    }

    public void LogError(string text)
    {
        // The trace is taken here, at the call, rather than when Update writes the message.
        string callstack = Logger.BeginStackTrace + Environment.StackTrace;
        // The oldest entry is dropped only once the count exceeds MaxStackSize, so with 50 the
        // queue holds up to 51 entries.
        if (_messages.Count > MaxStackSize)
        {
            _messages.Dequeue();
        }
        _messages.Enqueue(() => UnityEngine.Debug.LogError(text + callstack));
    }

    public void LogError(string text, object context)
    {
        string callstack = Logger.BeginStackTrace + Environment.StackTrace;
        if (_messages.Count > MaxStackSize)
        {
            _messages.Dequeue();
        }
        _messages.Enqueue(() => UnityEngine.Debug.LogError(text + callstack, context as UnityEngine.Object));
    }

    public void LogWarning(string text)
    {
    }

    internal static ISyrinoLogger Create()
    {
        var syrinoLogger = new GameObject("SyrinoLogger");
        DontDestroyOnLoad(syrinoLogger);
        return syrinoLogger.AddComponent<Logger>();
    }
}
