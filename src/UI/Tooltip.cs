using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Random = UnityEngine.Random;

namespace survivAnt.UI {
	/// <summary>
	/// A class that allows elements to show a Tooltip that contains a Name and Description text upon hovering.
	/// </summary>
	public class Tooltip : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
		/// <summary>
		/// The tooltip window that should be opened when the mouse enters the UI element this component belongs to.
		/// </summary>
		public TooltipElement TooltipWindow;
		
		/// <summary>
		/// The string assigned as the tooltip's title.
		/// </summary>
		public string Name;
		
		/// <summary>
		/// The string assigned as the tooltip's description.
		/// </summary>
		[TextArea]
		public string Description;
		
		/// <summary>
		/// The direction the tooltip is shown in relative to the UI element's center.
		/// </summary>
		public Vector3 ShowingDirection = Vector3.down;
		
		/// <summary>
		/// Caches the RectTransform that's required to calculate how high the Tooltip should be displayed.
		/// </summary>
		private RectTransform rectTransform;

		/// <summary>
		/// Caches the required RectTransform when instantiated.
		/// </summary>
		private void Awake() {
			// The height from rect is in local units, so under a scaled Canvas the offset does not
			// match the world-space distance.
			rectTransform = GetComponent<RectTransform>();
		}

		/// <summary>
		/// Opens up the tooltip when entering the element, and appends the necessary offset. For now this uses
		/// Transform.position and RectTransform.rect.height, which doesn't have optimal offset properties for
		/// Canvas scaling reasons.
		/// </summary>
		/// <param name="eventData">Pointer event with which this was triggered.</param>
		public void OnPointerEnter(PointerEventData eventData) {
			// The tooltip is placed one element height along ShowingDirection from the element's
			// centre.
			TooltipWindow.Show(Name, Description, transform.position, ShowingDirection, rectTransform.rect.height);
		}

		/// <summary>
		/// Hides the tooltip when the mouse exists the element again.
		/// </summary>
		/// <param name="eventData">Pointer event with which this was triggered.</param>
		public void OnPointerExit(PointerEventData eventData) {
			TooltipWindow.Hide();
		}
	}
}
