/*
 * Returns from the credits screen to the Menu scene after playing a click sound.
 */
using UnityEngine;

public class CreditBehavior : MonoBehaviour {
	public void GoBack()
	{
		SoundManager.instance.PlayClick();
		Application.LoadLevel("Menu");
	}
}
