/*
 * Turns a Button into a toggle for a popup menu. The first click creates PopupPrefab under the
 * nearest parent Canvas and adds a label and action for each MenuItems entry. The next click
 * destroys the popup and clears the reference, so the following click builds a new one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UTNotifications {
	[RequireComponent(typeof(Button))] // So we can't accidentally assign this script to incorrect object.
	public class MoreButton : MonoBehaviour {
		public GameObject PopupPrefab;
		public PopupMenuItem[] MenuItems;
		private GameObject popup;

		public static MoreButton FindInstance() {
			// Returns the first active MoreButton found, or null if there is none.
			return FindObjectOfType<MoreButton>();
		}

		void Start() {
			GetComponent<Button>().onClick.AddListener(OnClick);
		}

		void OnClick() {
			if (popup != null) {
                GameObject.Destroy(popup);
				popup = null;
			} else {
				// With worldPositionStays false, the popup keeps the prefab's local layout under
				// the canvas. A Canvas parent and a Popup component on the prefab are both
				// required.
				popup = Object.Instantiate(PopupPrefab, GetComponentInParent<Canvas>().transform, false);
				Popup p = popup.GetComponent<Popup>();
				foreach (PopupMenuItem item in MenuItems) {
					p.AddItem(item.label, item.action);
				}
            }
		}

        /// <summary>
        /// The fields are readonly and set only by the constructor; a default instance has a null
        /// label and a null action.
        /// </summary>
        public struct PopupMenuItem
        {
            public readonly string label;
            public readonly UnityAction action;

            public PopupMenuItem(string label, UnityAction action)
            {
                this.label = label;
                this.action = action;
            }
        }

    }
}
