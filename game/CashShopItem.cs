using UnityEngine;

/// <summary>
/// One diamond pack in a cash shop popup; NGUI sends OnClick and the pack's SKU is bought through
/// CyvotorBilling (the diamonds are added when the purchase is consumed).
/// </summary>
public class CashShopItem : MonoBehaviour {
	public string strSKU;

	void OnClick()
	{
		CyvotorBilling.purchase(strSKU);
	}
}
