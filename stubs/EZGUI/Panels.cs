// Stand-in for EZ GUI's UIPanel, UIPanelManager, UIManager and EZScreenPlacement (Above and Beyond
// Software, Asset Store). A UIPanelManager shows one of its child panels at a time (none until
// something brings one in); controls in the other panels are off screen and take no touch.
// UIManager's lock blocks every touch on every control.
using System.Collections.Generic;
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	// On screen unless it belongs to a UIPanelManager (its nearest ancestor with one) that has not
	// brought it in.
	internal bool shown
	{
		get
		{
			UIPanelManager manager = UIPanelManager.Of(this);
			return manager == null || manager.current == this;
		}
	}
}

public class UIPanelManager : MonoBehaviour
{
	internal UIPanel current;

	public UIPanel CurrentPanel { get { return current; } }

	internal static UIPanelManager Of(UIPanel panel)
	{
		for (Transform t = panel.transform.parent; t != null; t = t.parent)
		{
			UIPanelManager manager = t.GetComponent<UIPanelManager>();
			if (manager != null) return manager;
		}
		return null;
	}

	// This manager's panels, in hierarchy order (inactive ones included).
	List<UIPanel> Panels()
	{
		List<UIPanel> list = new List<UIPanel>();
		foreach (UIPanel p in GetComponentsInChildren<UIPanel>(true)) if (Of(p) == this) list.Add(p);
		return list;
	}

	public void BringIn(string panelName)
	{
		foreach (UIPanel p in Panels()) if (p.name == panelName) { Show(p); return; }
		Debug.LogError("UIPanelManager " + name + ": no panel named " + panelName);
	}

	public void BringIn(int index)
	{
		List<UIPanel> panels = Panels();
		if (index >= 0 && index < panels.Count) Show(panels[index]);
		else Debug.LogError("UIPanelManager " + name + ": no panel at index " + index);
	}

	// There is no transition to wait for, so both forms take effect at once.
	public void BringInImmediate(string panelName) { BringIn(panelName); }

	public void Dismiss() { current = null; }

	public void DismissImmediate() { current = null; }

	// The panel brought in becomes the current one; if it was switched off, it is switched back on
	// with everything under it.
	void Show(UIPanel panel)
	{
		current = panel;
		if (!panel.gameObject.activeSelf) panel.gameObject.SetActiveRecursively(true);
	}
}

public class UIManager : MonoBehaviour
{
	public bool blockInput;

	public void LockInput() { blockInput = true; }

	public void UnlockInput() { blockInput = false; }

	// Nothing is heard here, so there is no audio to sync.
	public void SyncAudio() { }

	internal static bool Locked()
	{
		foreach (UIManager m in Engine.All<UIManager>()) if (m.blockInput) return true;
		return false;
	}
}

public class EZScreenPlacement : MonoBehaviour
{
	// Where on screen the object goes (x, y in pixels, z the distance from the camera).
	public Vector3 screenPos;

	// Nothing is drawn, so placing only keeps screenPos.
	public void PositionOnScreen() { }

	public void PositionOnScreenRecursively() { }
}
