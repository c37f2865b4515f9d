// Stand-in for the platform store (billing): the game is not paid for and a purchase fails. Only a
// test may set paid.
using UnityEngine;

public class PlatformStore : Store
{
	public bool paid;

	public override void HavePurchasedGame (HavePurchased del)
	{
		Debug.Log ("store: asked whether the game is paid for");
		del (paid, string.Empty);
	}

	public override void PurchaseGame (Purchase del)
	{
		del (false, "the store is not available");
	}

	public override void OnEnable () { }
	public override void OnDisable () { Debug.Log ("store: shut down"); }
}
