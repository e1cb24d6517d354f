/*
 * Keeps the splash screen up for WaitTime seconds, counted in scaled game time, and then loads the
 * main menu scene by the name of its Scenes value.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GSF_SplashScreen : MonoBehaviour {

    public static string Num = "2";
    public static bool IsDayShow;
    public static bool IsUpdateShow;

    public float WaitTime = 2;                                     // Seconds the splash stays on screen.

    void Start()
    {
        StartCoroutine(LoadMainMenu());
    }

    IEnumerator LoadMainMenu()
    {
        yield return new WaitForSeconds(WaitTime);
        SceneManager.LoadScene(Scenes.MainMenu.ToString());
    }
}
