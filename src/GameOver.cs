/*
 * Button handlers for the quit and end screens: continue hands back to the controller, while
 * reload, menu and quit play the shared click, then load the Main or Menu scene or exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameOver : MonoBehaviour
{

    public void ContinueGame ()
    {
        GameController.instance.ContinueGame();
    }
    public void ReloadLevel()
    {
        SoundManager.instance.PlayClick();
        Application.LoadLevel("Main");
    }

    public void ReturnToMainMenu()
    {
        // SFX
        SoundManager.instance.PlayClick();
        Application.LoadLevel("Menu");
    }

    public void QuitGame()
    {
        StartCoroutine(PlaySoundAndQuit());
    }

    IEnumerator PlaySoundAndQuit()
    {
        // SFX
        SoundManager.instance.PlayClick();
        // The wait lets the click be heard before the application closes.
        yield return new WaitForSeconds(0.5f);
        Application.Quit();
    }
}
