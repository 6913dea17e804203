/*
 * Stores a path of points and baked rotation keys, each tied to a normalized position along that
 * path, and returns a blended Euler rotation for a progress value from 0 to 1. SetPoints fills the
 * keys and runs CalcNormalize, which walks the path with iTween to place each key where the path
 * passes closest to its matching point. The GetAngleByTime overloads then find the pair of keys
 * around the progress and blend them through quaternions.
 */
using UnityEngine;


namespace Assets.Scripts.TweenAnimatorSystem
{
    public class TweenAnimateClip : ScriptableObject
	{
		[System.Serializable]
		private struct AngleBakePoint
		{
			public float NormalizeValue;
			public Vector3 Angle;
		}

		public Vector3[] Points
		{
			get { return _points; }
		}
		
		public int CountPoints
		{
			get { return _points.Length; }
		}

		[SerializeField] private Vector3[] _points;
		[SerializeField] private AngleBakePoint[] _angles;

		public Vector3 GetAngleByTime(float precent)
		{
			if (precent <= 0)
				return _angles[0].Angle;

			if (precent >= 1)
				return _angles[_angles.Length - 1].Angle;

			for (int i = 0; i < _angles.Length; i++)
			{
				// The first key whose position exceeds the progress closes the segment; key 0 sits
				// at 0 and progress is above 0 here, so i is at least 1. With keys at 0, 0.4 and 1
				// and progress 0.7, i is 2 and the local blend is (0.7 - 0.4) / 0.6 = 0.5.
				if (_angles[i].NormalizeValue > precent)
				{
					var current = _angles[i-1].Angle;
					var next = _angles[i].Angle;
					var percent = (precent - _angles[i - 1].NormalizeValue) / (_angles[i].NormalizeValue - _angles[i - 1].NormalizeValue);

					return AngleLerp(current, next, percent);
				}
			}
			
			return Vector3.zero;
		}

		public Vector3 GetAngleByTime(Vector3 beginAngle, Vector3 endAngle, float precent)
		{
			if (precent <= 0)
				return beginAngle;

			if (precent >= 1)
				return endAngle;

			for (int i = 0; i < _angles.Length; i++)
			{
				if (_angles[i].NormalizeValue > precent)
				{
					// Segments touching the first or last key use the caller's begin and end
					// angles in place of the baked ones.
					var current = i - 1 == 0 ? beginAngle : _angles[i - 1].Angle;
					var next = i == _angles.Length - 1 ? endAngle : _angles[i].Angle;

					var percent = (precent - _angles[i - 1].NormalizeValue) / (_angles[i].NormalizeValue - _angles[i - 1].NormalizeValue);
					
					return AngleLerp(current, next, percent);
				}
			}
			
			return Vector3.zero;
		}

		internal Vector3 GetAngleByTime(Vector3 beginAngle, Vector3 endAngle, float precent, Vector3 angleVector)
		{
			if (precent <= 0)
				return beginAngle;

			if (precent >= 1)
				return endAngle;

			for (int i = 0; i < _angles.Length; i++)
			{
				if (_angles[i].NormalizeValue > precent)
				{
					var current = i == 1 ? beginAngle : _angles[i - 1].Angle;
					var next = i == _angles.Length - 1 ? endAngle : _angles[i].Angle;
					var turnCorrection = 1f;
					if (i == _angles.Length - 1)
					{
						// In the last segment the extra turn fades out toward the end: with the
						// previous key at 0.8 and progress 0.9 it is (1 - 0.9) / 0.2 = 0.5. In the
						// first segment it fades in, reaching 1 at the first key, and middle
						// segments apply the whole angleVector.
						turnCorrection = (1 - precent)/(1 - _angles[i - 1].NormalizeValue);
					}
					else if (i == 1)
					{
						turnCorrection = precent / _angles[1].NormalizeValue;
					}

					var percent = (precent - _angles[i - 1].NormalizeValue) / (_angles[i].NormalizeValue - _angles[i - 1].NormalizeValue);

					var baseLerp = AngleLerp(current, next, percent);

					return AngleLerp(baseLerp, baseLerp + angleVector, turnCorrection);
				}
			}
			
			return Vector3.zero;
		}

		private static Vector3 AngleLerp(Vector3 current, Vector3 next, float t)
		{
			// Blending quaternions takes the short way round, so going from 350 to 10 degrees
			// passes through 0 rather than 180.
			return Quaternion.Lerp(Quaternion.Euler(current), Quaternion.Euler(next), t).eulerAngles;
		}
		
		[ContextMenu("CalcNormalize")]
		private void CalcNormalize()
		{
			var normalStep = 0.001f / iTween.PathLength(_points);
			float value = 0f;
			
			var currentStep = float.MaxValue;
			var currentIndex = 1;
			
			_angles[0].NormalizeValue = 0;
			
			while(value < 1f)
			{
				var point = iTween.PointOnPath(_points, value);
				// The key for point currentIndex is placed where the distance to that point stops
				// shrinking, that is, at the path's closest pass.
				var dist = Vector3.Distance(point, _points[currentIndex]);

				if (dist < currentStep)
				{
					currentStep = dist;
				}
				else
				{
					_angles[currentIndex].NormalizeValue = value;
					currentStep = float.MaxValue;
					currentIndex++;

					// Only inner keys are searched; the last key is fixed to 1 after the loop.
					if (currentIndex == _angles.Length - 1)
						break;
				}
				value += normalStep;
			}

			_angles[_angles.Length - 1].NormalizeValue = 1f;
		}
		
		public void SetPoints(Vector3[] points, Vector3[] angles)
		{
			_points = points;
			_angles = new AngleBakePoint[angles.Length];

			for (int i = 0; i < _angles.Length; i++)
			{
				_angles[i].Angle = angles[i];
			}
			// Positions are recomputed on every call, so the keys always match the new path.
			CalcNormalize();
		}
	}
}
