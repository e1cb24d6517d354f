/*
 * Plays the engine clip once through Source; the isPlaying guard keeps repeated CallSound calls
 * from stacking clips, and EndSound stops playback.
 */
using UnityEngine;

public class AirPlaneMoveSound : MonoBehaviour 
{
	public AudioSource Source;
	public AudioClip EngineSound;
	
	public void CallSound()
	{
		if(!Source.isPlaying)
		{
			Source.PlayOneShot(EngineSound);
		}
	}
	
	
	public void EndSound()
	{
		Source.Stop();
	}
}
