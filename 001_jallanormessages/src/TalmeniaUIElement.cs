/*
 * Describes a Unity UI object for inspection: its full hierarchy path, an optional tag, a kind,
 * and enabled and interactable flags. The constructors chain from specific to general. The Button
 * constructor calls the Behaviour one, which calls the GameObject one that builds the path, and
 * each layer adds its own fields. pathMatches checks the path's ending without regard to case.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace jallanor.messages {
    public interface ITalmeniaTagged {
        string TalmeniaTagId { get; set; }
    }

    public enum TalmeniaUIElementType {
        Button,
        Dialog
    }

    public class TalmeniaUIElement {
        public string path;
        public string tag;
        /// <summary>
        /// Defaults to Button, the enum's first value, so elements built from a plain Behaviour or
        /// GameObject also report Button.
        /// </summary>
        public TalmeniaUIElementType type;
        public bool enabled;
        public bool interactable;

        public bool pathMatches(string pathExpression) {
            // This is a case-insensitive suffix test. For example, "Canvas/Menu/Play" matches
            // "menu/play", and also "ay". A null path or expression throws.
            return path.ToUpper().EndsWith( pathExpression.ToUpper() );
        }
        
        public TalmeniaUIElement() {}

        public TalmeniaUIElement(GameObject go) {
            path = GetGameObjectPath(go.transform);
        }

        /// <summary>
        /// Tag is set only when the object carries an ITalmeniaTagged component; otherwise it stays
        /// null.
        /// </summary>
        public TalmeniaUIElement(Behaviour behaviour) : this(behaviour.gameObject) {
            enabled = behaviour.enabled;
            ITalmeniaTagged component = behaviour.GetComponent<ITalmeniaTagged>();
            if (component != null) {
                tag = component.TalmeniaTagId;
            }
        }
        
        /// <summary>
        /// The cast selects the Behaviour constructor rather than recursing into this one.
        /// </summary>
        public TalmeniaUIElement(Button button) : this((Behaviour) button) {
            interactable = button.interactable;
            type = TalmeniaUIElementType.Button;
        }

        /// <summary>
        /// Walks up to the root and prepends each parent's name, so Canvas &gt; Panel &gt; OK gives
        /// "Canvas/Panel/OK".
        /// </summary>
        private static string GetGameObjectPath(Transform transform) {
            string path = transform.name;
            while (transform.parent != null) {
                transform = transform.parent;
                path = transform.name + "/" + path;
            }
            return path; 
        }
    }
}
