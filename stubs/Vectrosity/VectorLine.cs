// Stand-in for Vectrosity's VectorLine (Starscene Software, Asset Store; the API before
// Vectrosity 5): a line holds its points and settings and nothing is drawn. MakeSpline fills the
// points with a Catmull-Rom spline through the given points. The lines drawn and not destroyed are
// kept in `shown` (what the screen would show), for the tests.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous }

	public enum Joins { Fill }

	public class VectorLine
	{
		public static int vectorLayer3D;
		internal static Camera camera3D;

		// Stand-in only: the lines drawn (Draw3D) and not yet destroyed; a new world empties it.
		public static readonly List<VectorLine> shown = new List<VectorLine>();

		// Stand-in only: the line's name and points, for the tests.
		public readonly string name;
		public readonly Vector3[] points;
		public Joins joins;
		public int layer;
		internal Material material;
		internal float width;
		internal LineType lineType;
		internal float textureScale = 1f;
		internal bool drawn;

		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType)
		{
			this.name = name;
			this.points = points;
			this.material = material;
			this.width = width;
			this.lineType = lineType;
		}

		public static void SetCamera3D(Camera camera) { camera3D = camera; }

		public static void Destroy(ref VectorLine line)
		{
			shown.Remove(line);
			line = null;
		}

		public void Draw3D()
		{
			drawn = true;
			if (!shown.Contains(this)) shown.Add(this);
		}

		public void SetTextureScale(float scale) { textureScale = scale; }

		// Writes segments + 1 points (as many as the line holds) along a curve through splinePoints,
		// closed back to the first point when loop is true.
		public void MakeSpline(Vector3[] splinePoints, int segments, bool loop)
		{
			int n = splinePoints.Length;
			if (n == 0 || segments < 1) return;
			int spans = loop ? n : n - 1;
			for (int i = 0; i <= segments && i < points.Length; i++)
			{
				if (spans < 1) { points[i] = splinePoints[0]; continue; }
				float f = (float)i / segments * spans;
				int s = Math.Min((int)f, spans - 1);
				float t = f - s;
				Vector3 a = At(splinePoints, s - 1, loop), b = At(splinePoints, s, loop);
				Vector3 c = At(splinePoints, s + 1, loop), d = At(splinePoints, s + 2, loop);
				points[i] = 0.5f * (2f * b + (c - a) * t + (2f * a - 5f * b + 4f * c - d) * (t * t)
					+ (3f * b - a - 3f * c + d) * (t * t * t));
			}
		}

		static Vector3 At(Vector3[] p, int k, bool loop)
		{
			return loop ? p[((k % p.Length) + p.Length) % p.Length] : p[Math.Max(0, Math.Min(k, p.Length - 1))];
		}
	}
}
