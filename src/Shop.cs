using UnityEngine;

public class Shop : MonoBehaviour {

	public static Shop Instance;

	/// <summary>
	/// With the shop off, locked pages open nothing.
	/// </summary>
	public bool useShop;

	void Awake()
	{
		Instance = this;
	}
}
