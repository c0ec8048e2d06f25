using UnityEngine;

// Boundary for the joystick graphic
public class Boundary
{
		/// <summary>
		/// Pixel limits that the joystick graphic's inset corner is clamped to while dragged.
		/// </summary>
		public Vector2 min = Vector2.zero;
		public Vector2 max = Vector2.zero;
} //end boundary
