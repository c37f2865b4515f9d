/*
 * On each enable, shows the purchase button only while the game is not bought.
 */
using UnityEngine;

public class MainMenuScreen : UIScreen 
{
		public GameObject PurchaseButton;
	
		void OnEnable ()
		{
				PurchaseButton.SetActive (!StoreManager.Instance.HasBroughtGame ());
		}
}
