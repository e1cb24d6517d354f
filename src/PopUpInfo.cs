using UnityEngine;
using System.Collections;

/// <summary>
/// A timed popup, and the info panel that moves out of view while units are placed.
/// </summary>
public class PopUpInfo : MonoBehaviour
{
    public GameObject PopUp;
    public Transform Panel;
    public Vector3 InPosition;
    public Vector3 OutPosition;

    /// <summary>
    /// Shows the popup for time seconds. A new call restarts the wait.
    /// </summary>
    public void ScaleUp(float time)
    {
        StopAllCoroutines();
        StartCoroutine(ShowPopUp(time));
    }

    IEnumerator ShowPopUp(float time)
    {
        PopUp.SetActive(true);
        PopUp.transform.localScale = Vector3.one;
        yield return new WaitForSeconds(time);
        PopUp.SetActive(false);
    }

    public void MoveOut()
    {
        Panel.localPosition = OutPosition;
    }

    public void MoveIn()
    {
        Panel.localPosition = InPosition;
    }
}
