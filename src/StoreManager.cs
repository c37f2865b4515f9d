using System;
using UnityEngine;

// Store manager
public class StoreManager
{
	// singleton
	static StoreManager _instance;
	/// <summary>
	/// Plain class, not a MonoBehaviour, created on first use. Start and Shutdown have to be called
	/// by hand, which UIManager does.
	/// </summary>
	public static StoreManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = new StoreManager ();
			return _instance;
		}
	}
	
	// the current store
	public Store CurrentStore;
	
	// start the store manager
	public void Start()
	{
		// With no store set, nothing is enabled or checked.
		if (CurrentStore != null) 
		{
			CurrentStore.OnEnable ();
			CurrentStore.HavePurchasedGame (HavePurchasedDelegate);
		}
	}
	
	// shutdown the store manager
	public void Shutdown()
	{
		if (CurrentStore != null)
			CurrentStore.OnDisable ();
	}
	
	// check if we can purchase the game (are we on a mobile device?)
	public bool CanPurchaseGame()
	{
		return (CurrentStore != null);
	}

	// have we bought the game?
	public void HavePurchasedDelegate (bool hasPurchased, string error)
	{
		// A false result leaves any earlier "GamePaid" value as it is. The stored value is the
		// long date 30 days from now.
		if (hasPurchased)
		{
			// set the pay flag
			PlayerPrefs.SetString ("GamePaid", DateTime.Now.AddDays(30).ToLongDateString ());
		}
	}

	public void CheckPurchase ()
	{
		if (CurrentStore != null) 
		{
			CurrentStore.HavePurchasedGame (HavePurchasedDelegate);
		}
	}

	/// <summary>
	/// Always true, so MainMenuScreen keeps the purchase button hidden.
	/// </summary>
	public bool HasBroughtGame ()
	{
		return true;
	}
	
	// purchase the game
	public void PurchaseGame (Store.Purchase del)
	{
		if ( CurrentStore != null )
			CurrentStore.PurchaseGame(del);
	}
}
