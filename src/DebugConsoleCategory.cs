/*
 * Shows Error and Exception log messages in the debug panel's console category. Start runs only in
 * debug builds and only once per process. It builds a button row with a Clear action and a
 * vertical console panel, then subscribes NewLog to Application.logMessageReceived. While the
 * console panel is inactive, messages wait in a queue, and Update replays them once the panel
 * becomes active. Lines are shown in elements named "0" up to CountElementMax-1, reused in a ring.
 */
using System;
using System.Collections.Generic;
using Zentenex.Architecture.BaseClasses;
using Zentenex.Helper;
using UnityEngine;
using UnityEngine.Events;

public class DebugConsoleCategory : MonoBehaviour
{
    /// <summary>
    /// This is the ring size. Element names run from "0" to "199", so the 201st message reuses
    /// element "0".
    /// </summary>
    public const int CountElementMax = 200;
    public const int ElementLengthMax = 500;
    private int _iter;
    /// <summary>
    /// The starting capacity of 100 is no limit; the queue keeps growing until Update replays it.
    /// </summary>
    private Queue<Message> _messages;
    /// <summary>
    /// Holds the elements shown so far, for Clear to pass to the pool helper. It never holds more
    /// than CountElementMax entries.
    /// </summary>
    private List<DebugElementField> _elements;
    private SubDebugPanel _consolePanel;

    private struct Message
    {
        public string Msg;
        public string StackTrase;
        public LogType Type;
    }

    /// <summary>
    /// Only Error and Exception pass; Log, Warning and Assert are dropped.
    /// </summary>
    bool CanPrintLog(LogType type)
    {
        switch (type)
        {
            case LogType.Exception:
            case LogType.Error: return true;
        }
        return false;
    }

    /// <summary>
    /// Because this flag is static, a second instance returns at this point. It never subscribes,
    /// and its Update does nothing because _consolePanel stays null.
    /// </summary>
    private static bool isCreated = false;

    public void Start()
    {
        if (!UnityEngine.Debug.isDebugBuild) return;
        if (isCreated) return;
        isCreated = true;
        _messages = new Queue<Message>(100);
        _elements = new List<DebugElementField>(CountElementMax);
        
        DebugCategoryModule category = DebugPanel.Instance.GetCategory("Консоль");

        SubDebugPanel buttonsPanel = category.GetElement<SubDebugPanel>("Кнопки");
        buttonsPanel.AddGroup(SubDebugPanel.TypePanel.Horisontal, new RectOffset(10, 0, 0, 0));
        buttonsPanel.GetElement<DebugElementButton>("Clear").SetValue(()=>Clear());

        _consolePanel = category.GetElement<SubDebugPanel>("Console");
        _consolePanel.AddGroup(SubDebugPanel.TypePanel.Vertical, new RectOffset(10, 0, 10, 10));
        
        // If the panel is already visible at start, messages go straight to it and are not queued.
        _isActiveCategory = _consolePanel.gameObject.activeInHierarchy;

        _iter = 0;
        // The subscription comes last, so NewLog cannot run before the queue, the list and the
        // panel are set.
        UnityEngine.Application.logMessageReceived += NewLog;
    }

    private bool _isActiveCategory;
    private void Update()
    {
        if (_consolePanel == null) return;
        // This acts only on a change of visibility, not on every frame the panel is active.
        if (_consolePanel.gameObject.activeInHierarchy != _isActiveCategory)
        {
            _isActiveCategory = _consolePanel.gameObject.activeInHierarchy;

            if (_isActiveCategory)
            {
                if (_messages == null) return;
                // _isActiveCategory is already true at this point, so each replayed message goes
                // to the panel and is not queued again.
                while (_messages.Count > 0)
                {
                    var msg = _messages.Dequeue();
                    NewLog(msg.Msg, msg.StackTrase, msg.Type);
                }
            }
        }
    }

    private void NewLog(string condition, string stackTrace, LogType type)
    {
        if (!UnityEngine.Debug.isDebugBuild) return;
        if (!CanPrintLog(type)) return;

        if (_isActiveCategory == false)
        {
            _messages.Enqueue(new Message() { Type = type, Msg = condition, StackTrase = stackTrace });
            return;
        }

        // Wraps around to the oldest element once all CountElementMax slots are in use.
        if (_iter >= CountElementMax)
            _iter = 0;

        DebugElementField element = _consolePanel.GetElement<DebugElementField>(_iter.ToString());
        // The newest line moves to the bottom of the vertical group. A reused element leaves its
        // old place, so lines stay in the order they arrived.
        element.transform.SetAsLastSibling();
        if (condition.Length > ElementLengthMax)
        {
            // Example: a message of 600 characters keeps its first 500 and gets the marker
            // appended.
            condition = condition.Substring(0, ElementLengthMax) + "... VERY_BIG MESSAGE";
        }

        element.SetValue(condition);
        _iter++;
        // Only the first CountElementMax elements fetched are recorded.
        if (_elements.Count < CountElementMax)
        {
            _elements.Add(element);
        }
    }

    void OnDestroy()
    {
        if (!UnityEngine.Debug.isDebugBuild) return;
        // A removal for an instance that never subscribed does nothing.
        UnityEngine.Application.logMessageReceived -= NewLog;
    }

    private void Clear()
    {
        if (!UnityEngine.Debug.isDebugBuild) return;
        // _iter starts at 0 for the pool helper, which may change it by ref; it is reset
        // afterwards so the next message starts at element "0".
        _iter = 0;
        PoolHelper.DisabeNotUsePool(_elements,ref _iter);
        _iter = 0;
    }

}
