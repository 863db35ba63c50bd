using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>
    /// The open dialogs of the root UI, newest last, with events as the first one opens, as each
    /// one opens and as the last one closes.
    /// </summary>
    public class SAUIDialogs : MonoBehaviour
    {
        public event Action<SABaseDialog> DialogOpened;
        public event Action FirstDialogOpened;
        public event Action LastDialogClosed;

        public bool HasDialog
        {
            get
            {
                // A dialog destroyed without closing leaves the stack too.
                dialogs.RemoveAll (dialog => !dialog);
                return dialogs.Count > 0;
            }
        }

        public SABaseDialog Top
        {
            get { return HasDialog ? dialogs[dialogs.Count - 1] : null; }
        }

        public void CloseAllDialogs()
        {
            foreach (SABaseDialog dialog in dialogs.ToArray ())
            {
                if (dialog)
                {
                    dialog.Close ();
                }
            }
        }

        internal void Add(SABaseDialog dialog)
        {
            bool first = !HasDialog;
            dialog.Stack = this;
            dialogs.Add (dialog);
            if (first && FirstDialogOpened != null)
            {
                FirstDialogOpened ();
            }
            if (DialogOpened != null)
            {
                DialogOpened (dialog);
            }
            OnChanged ();
        }

        internal void Remove(SABaseDialog dialog)
        {
            if (dialogs.Remove (dialog))
            {
                if (!HasDialog && LastDialogClosed != null)
                {
                    LastDialogClosed ();
                }
                OnChanged ();
            }
        }

        protected virtual void OnChanged()
        {
        }

        readonly List<SABaseDialog> dialogs = new List<SABaseDialog> ();
    }
}
