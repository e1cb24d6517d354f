/*
 * Plays a short slow-motion shot through this camera: SetTarget hides the main camera, locks both
 * control panels and halves the time scale while Update keeps aiming at Target; a coroutine later
 * restores all three and deactivates ActionObj.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActionCamera : MonoBehaviour 
{
	public Transform Target;
	public GameObject MainCameraObj;
	public CanvasGroup PlayerControls;
	public CanvasGroup PlayerControls1;
	public GameObject ActionObj;
	
	// Update is called once per frame
	void Update () 
	{
		if(Target)
		{
			transform.LookAt(Target);
		}
	}
	
	public void SetTarget(Transform target)
	{
		Target = target;
		MainCameraObj.SetActive(false);
		ToggleControls(false);
		
		Time.timeScale = .5f;
		
		StartCoroutine(ResetTimer());
	}
	
	IEnumerator ResetTimer()
	{
		// WaitForSeconds counts scaled time, so at a time scale of 0.5 this lasts about 2.5 real
		// seconds.
		yield return new WaitForSeconds(1.25f);
		
		MainCameraObj.SetActive(true);
		ToggleControls(true);
		
		Time.timeScale = 1;
		
		ActionObj.SetActive(false);
	}
	
	public void ToggleControls(bool State)
	{
		// Hiding leaves alpha unchanged; only showing resets it to 1.
		if(State)
		{
			PlayerControls.alpha = 1.0f;
			PlayerControls1.alpha = 1.0f;
		}
		
		PlayerControls.interactable = State;
		PlayerControls.blocksRaycasts = State;
		
		PlayerControls1.interactable = State;
		PlayerControls1.blocksRaycasts = State;
	}
}
