using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;


/// <summary>
/// Purchase button; Buyed fires onPurchased after a purchase completes, and subclasses may extend
/// it.
/// </summary>
public class IAP : MonoBehaviour {

	public int iapid;
	public Text lblPrice;

	/// <summary>
	/// Called after the offer is purchased.
	/// </summary>
	public UnityEvent onPurchased;
	/// <summary>
	/// If we need to show this button or not
	/// </summary>
	public bool avaliable;

	// Use this for initialization
	void Start () {

	}

	public virtual void Buyed() {
		if (onPurchased!=null) {
			onPurchased.Invoke();
		}
	}

}
