using System;
using UnityEngine;

namespace com.torvinex.unityui
{
    /// <summary>
    /// A dialog opened through the root UI (SARootUI.AddDialogPrefab). Closing takes it off the
    /// root's dialogs, raises Closed and destroys it.
    /// </summary>
    public class SABaseDialog : MonoBehaviour
    {
        public event Action<SABaseDialog> Closed;

        internal SAUIDialogs Stack;

        protected bool IsClosed { get; private set; }

        protected virtual void Awake()
        {
        }

        public virtual void Close()
        {
            CloseImmediate ();
        }

        /// <summary>
        /// Closes at once, whatever a subclass would play first.
        /// </summary>
        public virtual void CloseImmediate()
        {
            if (IsClosed)
            {
                return;
            }
            IsClosed = true;
            if (Stack)
            {
                Stack.Remove (this);
            }
            Destroy (gameObject);
            if (Closed != null)
            {
                Closed (this);
            }
        }

        protected virtual void OnDestroy()
        {
            if (Stack)
            {
                Stack.Remove (this);
            }
        }
    }
}
