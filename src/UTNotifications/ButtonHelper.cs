/*
 * Sets the colour of the button's first child Text from its interactable state. The Text keeps the
 * colour it had at Start while the button is interactable and uses DisabledColor otherwise, and
 * the colour changes only when the state changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications {
	[RequireComponent(typeof(Button))] // So we can't accidentally assign this script to incorrect object.
	public class ButtonHelper : MonoBehaviour {
		private Button button;
		private Text text;
		private Color initialColor;
		public Color DisabledColor = new Color(0.462f, 0.482f, 0.494f);
		/// <summary>
		/// Starts as true, so a button that is already disabled turns grey on its first Update.
		/// </summary>
		private bool lastInteractable = true;

		void Start() {
			button = GetComponent<Button>();
			text = transform.GetComponentInChildren<Text>();
			// Requires a Text in the children; without one this line throws.
			initialColor = text.color;
		}

		void Update() {
			if (lastInteractable != button.interactable) {
				lastInteractable = button.interactable;
				text.color = lastInteractable ? initialColor : DisabledColor;
			}
		}
	}
}
