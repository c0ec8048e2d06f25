// Stand-in for EZ GUI's input types (Above and Beyond Software, Asset Store): the pointer event a
// control's input delegates receive, the control interface, the delegate shapes, and the
// drag-and-drop message (OnEZDragDrop) with its parameters.
using UnityEngine;

public struct POINTER_INFO
{
	public enum INPUT_EVENT { NO_CHANGE, PRESS, RELEASE, RELEASE_OFF, DRAG }

	public INPUT_EVENT evt;
	public IUIObject targetObj;
}

public interface IUIObject
{
	GameObject gameObject { get; }
	Transform transform { get; }
	// The object the control is being dragged over or was dropped on.
	GameObject DropTarget { get; set; }
	// Set by the drop's receiver when it took the drop; otherwise the drag is cancelled.
	bool DropHandled { get; set; }
}

public delegate void EZInputDelegate(ref POINTER_INFO ptr);

public delegate void EZValueChangedDelegate(IUIObject obj);

public enum EZDragDropEvent { Begin, DragEnter, DragExit, Hover, Dropped, Cancelled, CancelDone }

public struct EZDragDropParams
{
	public EZDragDropEvent evt;
	public IUIObject dragObj;
}
