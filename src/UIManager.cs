using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sits on the scene's root canvas and keeps the open canvases in front-to-back order.
/// </summary>
public class UIManager : MonoBehaviour {

	public static UIManager Instance;

	List<Canvas> canvases = new List<Canvas>();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Reparents the canvas under the root and sorts it one above the front-most open canvas.
	/// </summary>
	public static void SetToFront(Canvas canvas)
	{
		int order = Instance.GetComponent<Canvas> ().sortingOrder;
		foreach (var c in Instance.canvases) {
			if (c.sortingOrder > order)
				order = c.sortingOrder;
		}
		canvas.transform.SetParent (Instance.transform);
		canvas.sortingOrder = order + 1;
		canvas.transform.SetAsLastSibling ();
		Instance.canvases.Remove (canvas);
		Instance.canvases.Add (canvas);
	}

	public static void Remove(Canvas canvas)
	{
		Instance.canvases.Remove (canvas);
	}
}
