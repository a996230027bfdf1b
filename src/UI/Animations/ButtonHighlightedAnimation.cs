using UnityEngine;

namespace survivAnt.UI.Animations {
	/// <summary>
	/// Lets an Animator (most probably from a button) have its RectTransform's alpha go to 1 over the course of 0.2
	/// seconds when entering the current state, and go to 0.5 in the same fashion when leaving it.
	/// </summary>
	public class ButtonHighlightedAnimation : StateMachineBehaviour {
		/// <summary>
		/// The targeted alpha when entering the state.
		/// </summary>
		private const float HighlightedAlpha = 1f;
		
		/// <summary>
		/// The targeted alpha when leaving the state.
		/// </summary>
		private const float NormalAlpha = .5f;
		
		/// <summary>
		/// How long the lerp the alpha lerp should take.
		/// </summary>
		private const float LerpDuration = .2f;

		/// <summary>
		/// <see cref="StateMachineBehaviour.OnStateEnter"/>
		/// </summary>
		public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// Estimated time keeps the fade running while Time.timeScale is 0, for example on a
			// paused menu.
			LeanTween.alpha(animator.GetComponent<RectTransform>(), HighlightedAlpha, LerpDuration).setUseEstimatedTime(true);
		}

		/// <summary>
		/// <see cref="StateMachineBehaviour.OnStateExit"/>
		/// </summary>
		public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
			// Leaving the state returns to half alpha rather than fully transparent, so the button
			// stays visible.
			LeanTween.alpha(animator.GetComponent<RectTransform>(), NormalAlpha, LerpDuration).setUseEstimatedTime(true);
		}
	}
}
