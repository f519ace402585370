/*
 * Shows one message or yes/no question at a time on top of WindowBase and queues any request that
 * arrives while the box is visible. Show and Ask set the text, switch between the OK layout and
 * the question layout, and store the callbacks. A button runs its callback and then hides the
 * window. The Deactivated hook then displays the oldest queued request, so queued items appear in
 * arrival order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeRel {
    public class MessageBox : WindowBase {
        public Text messageText;
        public GameObject questionLayout;
        public GameObject messageLayout;
        /// <summary>
        /// Callbacks of the request currently on screen.
        /// </summary>
        Action yesMethod, noMethod;

        /// <summary>
        /// Requests waiting for the box to close, oldest first.
        /// </summary>
        List<MessageStruct> queue = new List<MessageStruct>();

        public void Show(string message, Action done = null) {
            // While the box is visible the request is queued as type 2 and the current message
            // stays on screen.
            if (myGameObject.activeSelf) {
                MessageStruct mm = new MessageStruct();
                mm.messageText = message;
                mm.yesMethod = done;
                mm.type = 2;
                queue.Add(mm);
                return;
            }
            messageText.text = message;
            // Both slots get the callback, so OK and the close button each run it.
            yesMethod = noMethod = done;
            questionLayout.SetActive(false);
            messageLayout.SetActive(true);
            Activate();
        }

        public void Ask(string message, Action yes = null, Action no = null) {
            if (myGameObject.activeSelf) {
                MessageStruct mm = new MessageStruct();
                mm.messageText = message;
                mm.yesMethod = yes;
                mm.noMethod = no;
                // Type 1 marks a question in the queue.
                mm.type = 1;
                queue.Add(mm);
                return;
            }
            messageText.text = message;
            yesMethod = yes;
            noMethod = no;
            questionLayout.SetActive(true);
            messageLayout.SetActive(false);
            Activate();
        }

        public void YesButton_Click() {
            // The callback runs before the window hides, so any message it shows is queued and
            // appears right after this one closes.
            if (yesMethod != null)
                yesMethod();
            Deactivate();
        }
        public void NoButton_Click() {
            if (noMethod != null)
                noMethod();
            Deactivate();
        }

        public void OKButton_Click() {
            if (yesMethod != null)
                yesMethod();
            Deactivate();
        }

        public override void CloseButton_Click() {
            // Closing counts as "no"; for a plain message this is the same callback as OK.
            if (noMethod != null)
                noMethod();

            base.CloseButton_Click();
        }

        protected override void Deactivated() {
            base.Deactivated();
            // Runs after the window is already inactive, so the Show or Ask below displays at once
            // instead of queuing again; the item is removed only after it has been shown.
            if (queue.Count > 0) {
                string text = queue[0].messageText;
                Action action1 = queue[0].yesMethod;
                Action action2 = queue[0].noMethod;
                int type = queue[0].type;
                if (type == 1)
                    Ask(text, action1, action2);
                else if (type == 2)
                    Show(text, action1);
                queue.RemoveAt(0);
            }
        }
    }
    /// <summary>
    /// A queued request: type 1 is a question with both callbacks, type 2 a message using only
    /// yesMethod; any other type is discarded when dequeued.
    /// </summary>
    public class MessageStruct {
        public string messageText;
        public int type;
        public Action yesMethod;
        public Action noMethod;
    }
}
