/*
 * Adds 10000 gems to SaveData and saves the new total under the fenshu key.
 */
using UnityEngine;

public class CoinManager : MonoBehaviour {
	
	public void AddCoin_CallBack()
	{
		SaveData.Instance.Gems += 10000;
		PlayerPrefs.SetInt("fenshu",SaveData.Instance.Gems);
	}
	
}
