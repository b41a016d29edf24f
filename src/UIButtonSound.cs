/*
 * Hooks a click sound onto the Button on the same object in Awake and plays the clip through
 * GameManager's shared audio source. Without a Button or a clip it only logs an error.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIButtonSound : MonoBehaviour {
	public AudioClip AudioClip;

	void Awake() {
		Button btn = GetComponent<Button>();
		if (btn == null) {
			Debug.LogError("No button found");
			return;
		}
		if (AudioClip == null) {
			Debug.LogError("No sound to play");
			return;
		}
		btn.onClick.AddListener(OnButtonClicked);
	}
	
	public void OnButtonClicked() {
		GameManager.Instance.ButtonClickAudioSource.PlayOneShot(AudioClip);
	}
}
