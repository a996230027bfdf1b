using survivAnt.Behaviours;
using UnityEngine;

namespace survivAnt {
	/// <summary>
	/// Assigned to a pheromone prefab, used to encapsulate its material and fade out functionality.
	/// </summary>
	public class Pheromone : Attracts {
		/// <summary>
		/// Whether to enable the fading out of this pheromone. This is controlled programmatically, as this might
		/// sometimes be needed (probably too narrow-minded right now to generalise in a misunderstandable way).
		/// </summary>
		public bool EnableFade = false;
		
		/// <summary>
		/// Used to create an instance of a material that's then assigned to this specific pheromone's Projector.
		/// </summary>
		public Material ProjectorMaterial;

		/// <summary>
		/// The layers that the Projector ignores.
		/// </summary>
		public LayerMask IgnoreLayerMask;
		
		// The projector we add to the pheromone prefab in code, because it seems to be the easiest way to not have
		// to set the Projector's material before assigning it to the prefab (afterwards it's shared!).
		private Projector projector;
		
		// The time the pheromone was created.
		private float timeCreated;
		
		// The color the pheromone starts with when it's fading out.
		private Color startColor;
		
		// The color the pheromone ends with when it's fading out.
		private Color endColor;

		/// <summary>
		/// We create the Projector, its Material instance, and set its properties upon instantiation.
		/// </summary>
		private void Start() {
			// The Projector is added at runtime and given its own Material copy, so each
			// pheromone's fade changes only its own colour and not the shared asset.
			projector = gameObject.AddComponent<Projector>();
			projector.nearClipPlane = .01f;
			projector.farClipPlane = 40f;
			projector.fieldOfView = 60f;
			projector.aspectRatio = 1f;
			projector.orthographic = true;
			// Orthographic, so the projected spot keeps the same size whatever the height. The
			// field of view has no effect while orthographic is set.
			projector.orthographicSize = 25f;
			projector.ignoreLayers = IgnoreLayerMask;
			
			timeCreated = Time.time;
			projector.material = new Material(ProjectorMaterial);
			// Only alpha differs between the start and end colours. The RGB comes from the prefab
			// material.
			startColor = projector.material.color;
			startColor.a = 1f;
			endColor = projector.material.color;
			endColor.a = 0f;
		}

		/// <summary>
		/// If fading is enabled, a color lerp between a fully opaque and fully transparent version of the color assigned
		/// to the prefab is used.
		/// </summary>
		private void Update() {
			if (EnableFade) {
				// Fades over 5 seconds from creation, not from when fading was enabled. For
				// example, enabling the fade at 3s jumps straight to 60% faded.
				projector.material.color = Color.Lerp(startColor, endColor, Mathf.Clamp((Time.time - timeCreated) / 5f, 0f, 1f));
			}
		}

		/// <summary>
		/// The Material copy made in Start is not freed with the pheromone, so it is destroyed here.
		/// </summary>
		private void OnDestroy() {
			if (projector != null) Destroy(projector.material);
		}
	}
}
