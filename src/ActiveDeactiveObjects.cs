/*
 * Swaps which of two objects is active: ShowPanel deactivates this object and activates NextPanel,
 * and HidePanel reverses that.
 */
using UnityEngine;

public class ActiveDeactiveObjects : MonoBehaviour 
{
	
	public void ShowPanel(GameObject NextPanel)
	{
		this.gameObject.SetActive(false);
		NextPanel.SetActive(true);
	}
	
	public void HidePanel(GameObject NextPanel)
	{
		this.gameObject.SetActive(true);
		NextPanel.SetActive(false);
	}
}
