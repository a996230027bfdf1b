using UnityEngine;
using UnityEngine.UI;

namespace survivAnt.UI {
	/// <summary>
	/// Properties of the tooltips that need to be accessed from outside for showing and hiding a specific tooltip,
	/// while setting its position to a specific place.
	/// </summary>
	public class TooltipElement : MonoBehaviour {
		/// <summary>
		/// The title text of the tooltip.
		/// </summary>
		public Text Name;
		
		/// <summary>
		/// The description text of the tooltip.
		/// </summary>
		public Text Description;

		/// <summary>
		/// Shows the tooltip element with the given texts, offset relative to a specific Tooltip trigger's position.
		/// </summary>
		/// <param name="name">The title text of the tooltip.</param>
		/// <param name="description">The description text of the tooltip.</param>
		/// <param name="position">The base position of the tooltip.</param>
		/// <param name="direction">The direction to offset the tooltip's position.</param>
		/// <param name="offset">The amount to offset the tooltip's position.</param>
		public void Show(string name, string description, Vector3 position, Vector3 direction, float offset) {
			// Example: position (100,200,0), direction down, offset 30 gives (100,170,0).
			transform.position = position + offset * direction;
			Name.text = name;
			Description.text = description;
			// Activated last, so the tooltip never shows with old text or an old position.
			gameObject.SetActive(true);
		}

		/// <summary>
		/// Hides the tooltip element's gameObject.
		/// </summary>
		public void Hide() {
			gameObject.SetActive(false);
		}
	}
}
