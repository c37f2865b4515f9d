// base class for a platform store
public abstract class Store
{
	/// <summary>
	/// Callback given to HavePurchasedGame, reporting whether the game is owned, plus an error
	/// string.
	/// </summary>
	public delegate void HavePurchased(bool havePurchased, string error);
	public delegate void Purchase(bool successful, string error);

	public abstract void HavePurchasedGame (HavePurchased del);
	public abstract void PurchaseGame (Purchase del);
	public abstract void OnEnable ();
	public abstract void OnDisable ();
}
