/*
 * Keeps a single instance that fires show and hide animator triggers for a veins overlay, turning
 * it to a random angle each time it appears.
 */
using UnityEngine;

public class EyeVeins : MonoBehaviour {
	public static EyeVeins instance;
	private Animator veinsAnimator;
	private bool areVeinsVisible;
	[Header("Dev menu")]
	public bool showDevGUI = false;
	readonly string showTrigger = "veins_show";
	readonly string hideTrigger = "veins_hide";

    private void Awake() {
		if (instance == null) {
			instance = this;
		} else {
			Destroy(gameObject);
		}
		veinsAnimator = GetComponent<Animator>();
	}

	public void ShowVeins() {
		// The flag blocks a repeat show trigger while visible, whereas hiding always fires its
		// trigger.
		if (!areVeinsVisible) {
			transform.rotation = Quaternion.Euler(0, 0, Random.Range(0, 360));

			veinsAnimator.SetTrigger(showTrigger);
			areVeinsVisible = true;	
		}
	}

	public void HideVeins() {
		veinsAnimator.SetTrigger(hideTrigger);
		areVeinsVisible = false;
	}
}
