/*
 * Keeps a single static instance through which callers fire the LifeLost and Killertime triggers
 * on an Animator found among its children.
 */
using UnityEngine;

public class LightManager : MonoBehaviour {
	public static LightManager instance;
	public Light dirLight;
	private Animator lifeLostAnimator;

	// Use this for initialization
	void Awake () {
		if (instance == null) {
			instance = this;
		} else {
			// Any later copy removes its own object, so the first one to wake stays the instance.
			Destroy (this.gameObject);
		}
		lifeLostAnimator = GetComponentInChildren<Animator> ();
	}

	public void LifeLostAnimation () {
		lifeLostAnimator.SetTrigger ("LifeLost");
	}

	public void KillerTimeAnimation () {
		lifeLostAnimator.SetTrigger ("Killertime");
	}
}
