// Stand-in for EZ GUI's controls (Above and Beyond Software, Asset Store): SpriteText, UIButton,
// UIProgressBar, UISlider and UITextField. Nothing is drawn; each control holds its state (text,
// hidden, colour, control state, value). A touch comes in through the stand-in-only Tap(),
// DragTo(), Slide() and Type(), which play/ and the tests use as the touch screen.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

// What every control here shares: hiding, colour and touch input.
public abstract class EZControl : MonoBehaviour, IUIObject
{
	bool hidden;
	Color color = Color.white;
	EZInputDelegate inputDelegates;
	internal GameObject dropTarget;
	internal bool dropHandled;

	public virtual void Hide(bool hide) { hidden = hide; }

	public bool IsHidden() { return hidden; }

	public void SetColor(Color c) { color = c; }

	public Color Color { get { return color; } set { color = value; } }

	public void AddInputDelegate(EZInputDelegate del) { inputDelegates += del; }

	GameObject IUIObject.DropTarget { get { return dropTarget; } set { dropTarget = value; } }

	bool IUIObject.DropHandled { get { return dropHandled; } set { dropHandled = value; } }

	// Stand-in only: whether the control is on screen (alive, active, not hidden, not in a panel
	// that its UIPanelManager has not brought in).
	public bool OnScreen
	{
		get
		{
			if (this == null || hidden || !gameObject.live) return false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				UIPanel panel = t.GetComponent<UIPanel>();
				if (panel != null && !panel.shown) return false;
			}
			return true;
		}
	}

	// Stand-in only: a touch on this control (press, then release on it). Returns false when the
	// touch cannot reach it (see Touchable).
	public bool Tap()
	{
		if (!Touchable()) return false;
		Send(POINTER_INFO.INPUT_EVENT.PRESS);
		if (this == null || !gameObject.live) return true;
		Send(POINTER_INFO.INPUT_EVENT.RELEASE);
		Tapped();
		return true;
	}

	// A touch reaches a control that is on screen and enabled, whose collider (if any) is enabled,
	// while no UIManager blocks input.
	internal virtual bool Touchable()
	{
		if (!OnScreen || !enabled || UIManager.Locked()) return false;
		Collider c = GetComponent<Collider>();
		return c == null || c.enabled;
	}

	internal virtual void Tapped() { }

	internal void Send(POINTER_INFO.INPUT_EVENT evt)
	{
		POINTER_INFO ptr = new POINTER_INFO();
		ptr.evt = evt;
		ptr.targetObj = this;
		if (inputDelegates == null) return;
		try { inputDelegates(ref ptr); }
		catch (Exception e) { Engine.LogException(e); }
	}

	// A value-changed delegate; as with every script callback, an exception is logged and the
	// game goes on.
	internal void Changed(EZValueChangedDelegate del)
	{
		if (del == null) return;
		try { del(this); }
		catch (Exception e) { Engine.LogException(e); }
	}

	internal void SendDrag(EZDragDropEvent evt, GameObject to)
	{
		EZDragDropParams parms = new EZDragDropParams();
		parms.evt = evt;
		parms.dragObj = this;
		to.SendMessage("OnEZDragDrop", parms);
	}
}

public class SpriteText : EZControl
{
	public string text = "";

	public string Text { get { return text; } set { text = value ?? ""; } }
}

public class UIButton : EZControl
{
	public enum CONTROL_STATE { NORMAL, OVER, ACTIVE, DISABLED }

	// The button's own label, a SpriteText on a child object (linked as the scene would).
	public SpriteText spriteText;
	public string methodToInvoke = "";
	public MonoBehaviour scriptWithMethodToInvoke;
	public bool isDraggable;
	public float cancelDragDuration = 1f;

	CONTROL_STATE state;
	string ownText = "";
	internal Material material;
	internal Texture2D texture;
	internal Rect uvs;
	bool dragging;

	public string Text
	{
		get { return spriteText != null ? spriteText.Text : ownText; }
		set { ownText = value ?? ""; if (spriteText != null) spriteText.Text = value; }
	}

	public float CancelDragDuration { get { return cancelDragDuration; } set { cancelDragDuration = value; } }

	// The look the button is drawn in (the game greys out a buy button it still answers).
	public void SetControlState(CONTROL_STATE s) { state = s; }

	public override void Hide(bool hide)
	{
		base.Hide(hide);
		if (spriteText != null) spriteText.Hide(hide);
	}

	public void SetMaterial(Material mat)
	{
		material = mat;
		Renderer r = renderer;
		if (r != null) r.material = mat;
	}

	public void SetTexture(Texture2D tex) { texture = tex; }

	public void SetUVsFromPixelCoords(Rect pxCoords) { uvs = pxCoords; }

	// After the release, methodToInvoke is called on scriptWithMethodToInvoke by name (any
	// visibility, no arguments), as EZ GUI does.
	internal override void Tapped()
	{
		MonoBehaviour script = scriptWithMethodToInvoke;
		if (string.IsNullOrEmpty(methodToInvoke) || script == null) return;
		for (Type t = script.GetType(); t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(methodToInvoke, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public
				| BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m == null) continue;
			try { m.Invoke(script, null); }
			catch (TargetInvocationException e) { Engine.LogException(e.InnerException ?? e); }
			return;
		}
		Debug.LogError("UIButton " + name + ": no method " + methodToInvoke + " on " + script.GetType().Name);
	}

	// Stand-in only: the player drags this button onto target (null: onto nothing) and lets go.
	// OnEZDragDrop goes to this button's object (Begin, DragEnter, Dropped) and to the target
	// (DragEnter); a drop that nobody handled is cancelled (Cancelled now, CancelDone after
	// cancelDragDuration). Returns false if the button is not draggable or the touch cannot reach it.
	public bool DragTo(GameObject target)
	{
		if (!isDraggable || !Touchable()) return false;
		dropTarget = null;
		dropHandled = false;
		dragging = true;
		Send(POINTER_INFO.INPUT_EVENT.PRESS);
		SendDrag(EZDragDropEvent.Begin, gameObject);
		if (target != null && target.live)
		{
			dropTarget = target;
			SendDrag(EZDragDropEvent.DragEnter, gameObject);
			SendDrag(EZDragDropEvent.DragEnter, target);
		}
		SendDrag(EZDragDropEvent.Dropped, gameObject);
		if (!dropHandled) CancelDrag();
		dragging = false;
		if (this != null && gameObject.live) Send(POINTER_INFO.INPUT_EVENT.RELEASE_OFF);
		return true;
	}

	// Sends the button home: Cancelled at once, CancelDone once cancelDragDuration (real time) has
	// passed. Outside a drag it does nothing.
	public void CancelDrag()
	{
		if (!dragging) return;
		dragging = false;
		SendDrag(EZDragDropEvent.Cancelled, gameObject);
		if (this != null && gameObject.live) StartCoroutine(CancelDone(cancelDragDuration));
	}

	IEnumerator CancelDone(float seconds)
	{
		float end = Time.realtimeSinceStartup + seconds;
		do yield return null; while (Time.realtimeSinceStartup < end);
		SendDrag(EZDragDropEvent.CancelDone, gameObject);
	}
}

public class UIProgressBar : EZControl
{
	public float Value;
}

public class UISlider : EZControl
{
	public float Value;

	EZValueChangedDelegate changed;

	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changed += del; }

	// Stand-in only: the player moves the knob to value (0 to 1): press, the new value and the
	// value-changed delegates, release. Setting Value from code raises nothing.
	public bool Slide(float value)
	{
		if (!Touchable()) return false;
		Send(POINTER_INFO.INPUT_EVENT.PRESS);
		Value = Mathf.Clamp(value, 0f, 1f);
		Changed(changed);
		Send(POINTER_INFO.INPUT_EVENT.RELEASE);
		return true;
	}
}

public class UITextField : EZControl
{
	string text = "";

	EZValueChangedDelegate changed;

	// A new text, typed or set by code, raises the value-changed delegates.
	public string Text
	{
		get { return text; }
		set
		{
			if (text == (value ?? "")) return;
			text = value ?? "";
			Changed(changed);
		}
	}

	public string Content { get { return text; } }

	public void AddValueChangedDelegate(EZValueChangedDelegate del) { changed += del; }

	// Stand-in only: the player taps the field and types, leaving typed as its whole content; the
	// value-changed delegates run.
	public bool Type(string typed)
	{
		if (!Touchable()) return false;
		Send(POINTER_INFO.INPUT_EVENT.PRESS);
		Send(POINTER_INFO.INPUT_EVENT.RELEASE);
		Text = typed;
		return true;
	}
}
