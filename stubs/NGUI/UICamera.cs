// Stand-in for NGUI's UICamera (NGUI stand-in): delivers clicks to the touched object.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// The object last pressed (NGUI selects on press, before the click).
	public static GameObject selectedObject;

	// Host hook: a click on go, as NGUI delivers it. Only an active object with an enabled
	// collider can be hit; it becomes the selected object and gets the "OnClick" message
	// (which also runs a UIButton's onClick).
	public static void SimulateClick(GameObject go)
	{
		Collider col = go.GetComponent<Collider>();
		if (!go.activeInHierarchy || col == null || !col.enabled)
			return;
		selectedObject = go;
		go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}
