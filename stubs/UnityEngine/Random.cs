// Stand-in for the Unity engine (UnityEngine.Random): Unity's random numbers, drawn from System.Random.
namespace UnityEngine
{
	public sealed class Random
	{
		static System.Random rng = new System.Random();

		public static void InitState(int seed)
		{
			rng = new System.Random(seed);
		}

		/// <summary>A float in [0, 1], both ends included.</summary>
		public static float value
		{
			get { return (float)(rng.Next(0, 0x1000001) / (double)0x1000000); }
		}

		/// <summary>Ints: min included, max excluded (min if they are equal). Floats: both included.</summary>
		public static int Range(int min, int max)
		{
			if (min == max)
			{
				return min;
			}
			return min < max ? rng.Next(min, max) : max + 1 + rng.Next(0, min - max);
		}

		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		public static Vector2 insideUnitCircle
		{
			get
			{
				float angle = Range(0f, 2f * Mathf.PI);
				float r = Mathf.Sqrt(value);
				return new Vector2(Mathf.Cos(angle) * r, Mathf.Sin(angle) * r);
			}
		}

		public static Vector3 insideUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}
}
