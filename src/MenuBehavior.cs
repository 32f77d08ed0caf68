/*
 * Main-menu button handlers that play a sound through the persistent SoundManager, then load the
 * high-scores, Main or Credits scene, or quit; starting a game plays StartSelect instead of the
 * click.
 */
using UnityEngine;


using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MenuBehavior : MonoBehaviour
{
    public AudioClip StartSelect;
    public void LoadHighScores()
    {
        // SFX
        SoundManager.instance.PlayClick();
        Application.LoadLevel("HighScoresScreen");
    }

    public void LoadGame()
    {
        //SFX
        SoundManager.instance.PlaySingle(StartSelect);
        Application.LoadLevel("Main");
    }

    public void LoadCredits()
    {
        // SFX
        SoundManager.instance.PlayClick();
        Application.LoadLevel("Credits");
    }

    public void QuitGame()
    {
        // SFX
        SoundManager.instance.PlayClick();
        Application.Quit();
    }
}
