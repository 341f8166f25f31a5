// Stand-in for the SplineUtilities asset: a closed Catmull-Rom loop through the Spline object's child transforms.
using System;
using UnityEngine;

namespace SplineUtilities
{
	public class Spline : MonoBehaviour
	{
		Vector3 Node(int i)
		{
			int n = transform.childCount;
			return transform.GetChild(((i % n) + n) % n).position;
		}

		// t in 0..1 runs once round the loop, one equal share per segment (node i to node i+1).
		public Vector3 GetPositionOnSpline(float param)
		{
			int n = transform.childCount;
			if (n == 0) return transform.position;
			float f = SplineUtils.WrapValue(param, 0f, 1f, WrapMode.Loop) * n;
			int i = (int)Math.Floor(f);
			float u = f - i;
			Vector3 p0 = Node(i - 1), p1 = Node(i), p2 = Node(i + 1), p3 = Node(i + 2);
			float u2 = u * u, u3 = u2 * u;
			return (p1 * 2f + (p2 - p0) * u + (p0 * 2f - p1 * 5f + p2 * 4f - p3) * u2 + (p1 * 3f - p0 - p2 * 3f + p3) * u3) * 0.5f;
		}

		// Faces along the tangent (up = world up).
		public Quaternion GetOrientationOnSpline(float param)
		{
			int n = Math.Max(1, transform.childCount);
			float d = 0.01f / n;
			Vector3 v = GetPositionOnSpline(param + d) - GetPositionOnSpline(param - d);
			if (v.sqrMagnitude == 0f) return Quaternion.identity;
			return Quaternion.LookRotation(v);
		}

		// Samples the loop, then narrows the interval round the best sample, once per iteration.
		public float GetClosestPointParam(Vector3 point, int iterations)
		{
			int nSamples = Math.Max(1, transform.childCount) * 10;
			float fStep = 1f / nSamples, fBest = 0f, fBestDist = float.MaxValue;
			for (int i = 0; i < nSamples; i++)
			{
				float fDist = (GetPositionOnSpline(i * fStep) - point).sqrMagnitude;
				if (fDist < fBestDist) { fBestDist = fDist; fBest = i * fStep; }
			}
			for (int k = 0; k < iterations; k++)
			{
				fStep *= 0.5f;
				float fA = fBest - fStep, fB = fBest + fStep;
				float fDistA = (GetPositionOnSpline(fA) - point).sqrMagnitude;
				float fDistB = (GetPositionOnSpline(fB) - point).sqrMagnitude;
				if (fDistA < fBestDist) { fBestDist = fDistA; fBest = fA; }
				if (fDistB < fBestDist) { fBestDist = fDistB; fBest = fB; }
			}
			return SplineUtils.WrapValue(fBest, 0f, 1f, WrapMode.Loop);
		}
	}

	public static class SplineUtils
	{
		// Loop wraps into [start, end); every other mode clamps.
		public static float WrapValue(float v, float start, float end, WrapMode wMode)
		{
			float fLen = end - start;
			if (fLen <= 0f) return start;
			if (wMode == WrapMode.Loop)
			{
				float f = (v - start) % fLen;
				if (f < 0f) f += fLen;
				if (f >= fLen) f = 0f;
				return start + f;
			}
			return Math.Min(end, Math.Max(start, v));
		}
	}
}
