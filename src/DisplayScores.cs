/*
 * Shows ten saved survival times when the scene starts, and returns to the menu on request. Start
 * fills the list through GetHighScores, which reads the PlayerPrefs keys Score0 to Score9. Each
 * entry is then written into its own label.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;


public class DisplayScores : MonoBehaviour {

	private List<float> _scores;
	public Text ScoreText1;
	public Text ScoreText2;
	public Text ScoreText3;
	public Text ScoreText4;
	public Text ScoreText5;
	public Text ScoreText6;
	public Text ScoreText7;
	public Text ScoreText8;
	public Text ScoreText9;
	public Text ScoreText10;

	// Use this for initialization
	void Start () 
	{
		_scores = new List<float>();
		GetHighScores();

		// The "00.00" format pads to at least two integer digits and rounds to two decimals. For
		// example, 7.5 shows as "07.50" and 123.456 as "123.46".
		ScoreText1.text = "Survived  " + _scores[0].ToString("00.00") + " Seconds";
		ScoreText2.text = "Survived  " + _scores[1].ToString("00.00") + " Seconds";
		ScoreText3.text = "Survived  " + _scores[2].ToString("00.00") + " Seconds";
		ScoreText4.text = "Survived  " + _scores[3].ToString("00.00") + " Seconds";
		ScoreText5.text = "Survived  " + _scores[4].ToString("00.00") + " Seconds";
		ScoreText6.text = "Survived  " + _scores[5].ToString("00.00") + " Seconds";
		ScoreText7.text = "Survived  " + _scores[6].ToString("00.00") + " Seconds";
		ScoreText8.text = "Survived  " + _scores[7].ToString("00.00") + " Seconds";
		ScoreText9.text = "Survived  " + _scores[8].ToString("00.00") + " Seconds";
		ScoreText10.text = "Survived  " + _scores[9].ToString("00.00") + " Seconds";
	}

	void GetHighScores()
	{
		// Clearing first keeps the list at exactly ten entries, which the fixed indexes 0 to 9 in
		// Start rely on.
		_scores.Clear();

		for (int i = 0; i < 10; i++) {
			// PlayerPrefs.GetFloat returns 0 for a missing key, so an unsaved slot shows "00.00".
			_scores.Add(PlayerPrefs.GetFloat("Score" + i));
		}
	}

	public void GoBack()
	{
		SoundManager.instance.PlayClick();
		Application.LoadLevel("Menu");
	}
}
