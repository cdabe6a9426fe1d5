/*
 * Defines the callback shape for handing a PurchaseResponse to listeners.
 */
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
	/// <summary>
	/// Any void method taking one PurchaseResponse can be assigned here.
	/// </summary>
	public delegate void PurchaseResponseDelegate( PurchaseResponse eventName );
}
