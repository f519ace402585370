/*
 * Base for windows that are toggled on and off: Activate and Deactivate switch myGameObject
 * between overridable before and after hooks, and the after hooks raise OnActivate and OnClose.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeRel {
    public class WindowBase : MonoBehaviour {
        public event Action OnActivate;
        public event Action OnClose;

        /// <summary>
        /// The object actually shown or hidden, which may differ from the object holding this
        /// component.
        /// </summary>
        public GameObject myGameObject;
        public RectTransform myTransform;

        public void Activate() {
            Activating();
            myGameObject.SetActive(true);
            Activated();
        }

        public void Deactivate() {

            Deactivating();
            myGameObject.SetActive(false);
            Deactivated();
        }

        protected virtual void Activating() {
        }

        /// <summary>
        /// Overrides must call the base to keep OnActivate firing.
        /// </summary>
        protected virtual void Activated() {
            if (OnActivate != null)
                OnActivate();
        }

        protected virtual void Deactivating() {
        }

        /// <summary>
        /// Overrides must call the base to keep OnClose firing; MessageBox does so before showing
        /// its next queued item.
        /// </summary>
        protected virtual void Deactivated() {
            if (OnClose != null)
                OnClose();
        }

        /// <summary>
        /// Virtual so subclasses can add their own handling before closing.
        /// </summary>
        public virtual void CloseButton_Click() {
            Deactivate();
        }

    }
}
