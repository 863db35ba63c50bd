/*
 * Takes a snapshot of the running game for the test harness. The first call to Inspect subscribes
 * to Unity's log, so errors are collected only from then on. Each call copies the errors collected
 * so far and adds the active buttons, the top dialog and, when a session exists, the multiplayer
 * and room state.
 */
using System.Collections.Generic;
using System.Linq;
using jallanor.messages;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.tests.Editor.apetesso
{
    /// <summary>
    /// What the test harness sees of the running game: the errors logged since the first
    /// inspection, the active buttons (Unity's and the game's own) and the dialog on top, and the
    /// multiplayer state.
    /// </summary>
    public static class ApetessoInspector
    {
        /// <summary>
        /// Null until the first Inspect. It also serves as the flag that the log handler is
        /// attached, so the handler is added once and stays attached for the life of the process.
        /// </summary>
        private static List<TalmeniaUnityLog> errors;

        public static TalmeniaInspectorResult Inspect()
        {
            if (errors == null)
            {
                errors = new List<TalmeniaUnityLog>();
                Application.logMessageReceived += (message, trace, type) =>
                {
                    // Warnings, asserts and plain logs are dropped.
                    if (type == LogType.Error || type == LogType.Exception)
                    {
                        errors.Add(new TalmeniaUnityLog { message = message, trace = trace, logType = type });
                    }
                };
            }

            var dialogs = RootUI.Instance.Dialogs;
            // The errors list is copied, so log entries that arrive later do not change a result
            // already returned.
            return new TalmeniaInspectorResult
            {
                errors = new List<TalmeniaUnityLog>(errors),
                uiInspection = new TalmeniaUIInspection
                {
                    uiElements = Object.FindObjectsOfType<Button>().Where(b => b.isActiveAndEnabled).Select(b => new TalmeniaUIElement(b))
                        .Concat(Object.FindObjectsOfType<OrcaButton>().Where(b => b.isActiveAndEnabled).Select(b => new TalmeniaUIElement(b) { interactable = b.interactable }))
                        .ToArray(),
                    currentDialog = dialogs.HasDialog ? new TalmeniaUIElement(dialogs.Top) { type = TalmeniaUIElementType.Dialog } : null,
                },
                stateInspection = InspectState(),
            };
        }

        private static TalmeniaStateInspection InspectState()
        {
            if (!Session.Exists)
            {
                // With no session, a blank state comes back and Session.Instance is never touched.
                return new TalmeniaStateInspection();
            }
            var multiplayer = Session.Instance.Multiplayer;
            var room = multiplayer.Room;
            return new TalmeniaStateInspection
            {
                multiplayer = new TalmeniaMultiplayer
                {
                    state = multiplayer.State == null ? null : multiplayer.State.GetType().Name,
                    connected = multiplayer.Connected,
                    inRoom = room != null,
                },
                room = room == null ? null : new TalmeniaRoom
                {
                    roomName = room.Name,
                    state = room.State.ToString(),
                    arenaId = room.ArenaId,
                    playersInRoom = room.Players.Select(p => p.Profile.Name).ToArray(),
                },
            };
        }
    }
}
