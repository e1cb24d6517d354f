/*
 * Toggles two canvas groups between shown and hidden, always setting alpha, interactable and
 * blocksRaycasts together so that a hidden group neither draws nor catches clicks.
 */
using UnityEngine;

public class ActiveDeactiveBattleStarted : MonoBehaviour 
{
	public CanvasGroup BattlePanel;
	public CanvasGroup OtherPanel;
	
	
	
	/// <summary>
	/// Hides both groups at once.
	/// </summary>
	public void ShowBattlePanel()
	{
		BattlePanel.alpha = 0.0f;
		BattlePanel.interactable = false;
		BattlePanel.blocksRaycasts = false;
		
		OtherPanel.alpha = 0.0f;
		OtherPanel.interactable = false;
		OtherPanel.blocksRaycasts = false;
	}
	
	/// <summary>
	/// True shows OtherPanel and hides BattlePanel; false does the reverse.
	/// </summary>
	public void HideBattlePanel(bool check)
	{
		if(check)
		{
			BattlePanel.alpha = 0.0f;
			BattlePanel.interactable = false;
			BattlePanel.blocksRaycasts = false;
			
			OtherPanel.alpha = 1.0f;
			OtherPanel.interactable = true;
			OtherPanel.blocksRaycasts = true;
		}
		else if(!check)
		{
			BattlePanel.alpha = 1.0f;
			BattlePanel.interactable = true;
			BattlePanel.blocksRaycasts = true;
			
			OtherPanel.alpha = 0.0f;
			OtherPanel.interactable = false;
			OtherPanel.blocksRaycasts = false;
		}
		
	}
	
	
}
