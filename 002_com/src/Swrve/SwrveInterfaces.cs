/*
 * Abstractions for mouse input, HTTP GET and POST, and listeners for message buttons, the message
 * display lifecycle and triggered messages. The REST methods return IEnumerator so they can run as
 * coroutines, and each hands the response text and a WwwDeducedError to its listener. This lets
 * the input and network layers be swapped.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Swrve
{
    public interface IInputManager
    {
        bool GetMouseButtonUp(int buttonId);
        bool GetMouseButtonDown(int buttonId);
        Vector3 GetMousePosition();
    }

    public interface IRESTClient
    {
        IEnumerator Get(string url, Action<string, WwwDeducedError> listener, bool bodyExpected);
        IEnumerator Post(string url, byte[] encodedData, Dictionary<string, string> headers, Action<string, WwwDeducedError> listener, bool bodyExpected);
    }

    public interface ISwrveButtonListener
    {
        bool OnAction(SwrveMessageFormat format, SwrveActionType type, string action, int gameId);
    }

    public interface ISwrveMessageListener
    {
        void OnShow(SwrveMessageFormat format);
        void OnShowing(SwrveMessageFormat format);
        void OnDismiss(SwrveMessageFormat format);
    }

    public interface ISwrveTriggeredMessageListener
    {
        void OnMessageTriggered(SwrveMessage message);
        void DismissCurrentMessage();
    }
}
