using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One shared System.Random serves every caller. The type is not thread-safe, so call these helpers
/// from one thread only.
/// </summary>
public sealed class RandomHelper {
	private static readonly System.Random random = new System.Random();

	/// <summary>
	/// Int's between 0 and max-1
	/// </summary>
	public static int Int(int max) {
		// max must not be negative. Int(0) returns 0, and Weighted relies on that when all weights
		// are zero.
		return random.Next(max);
	}
	/// <summary>
	/// Float's between 0 and 1
	/// </summary>
	public static float Float() {
		return (float)random.NextDouble();
	}

	/// <summary>
	/// Double's between 0 and 1
	/// </summary>
	public static double Double() {
		return random.NextDouble();
	}

	/// <summary>
	/// Int's between min and max
	/// </summary>
	public static int IntInterval(int min, int max) {
		// max is exclusive. IntInterval(1, 4) yields 1, 2 or 3.
		return random.Next(min, max);
	}

	/// <summary>
	/// Float's between min and max
	/// </summary>
	public static float FloatInterval(float min, float max) {
		return min + (float)random.NextDouble() * (max - min);
	}

	/// <summary>
	/// Double's between min and max
	/// </summary>
	public static double DoubleInterval(double min, double max) {
		return min + (random.NextDouble() * (max - min));
	}

	/// <summary>
	/// Returns either true or false depending on a probability factor.
	/// </summary>
	/// <param name="chanceOfTrue">Chance for returning true</param>
	public static bool Choice(float chanceOfTrue) {
        // NextDouble is below 1, so a chance of 1 or more always gives true. A chance of 0 gives
        // true only when the draw is exactly 0.
        return random.NextDouble() <= chanceOfTrue;
	}

	/// <summary>
	/// Randomly picks an index based on weighted probability.
	/// b = [?, ?, ?] where ? is an abitrary integer.
	/// </summary>
	public static int Weighted(List<int> weights) {
		// Negative weights are still added to the sum but are skipped in the walk below.
		int sum = 0;
		foreach (int n in weights) {
			if (n < 0) {
				Debug.LogWarning("Weight can not be negative");
			}
			sum += n;

		}
		// Example: weights [1, 3] give sum 4. A draw of 0 picks index 0, and draws 1 to 3 pick
		// index 1.
		int rand = Int(sum);

		int currentWeightIndex = 0;
		int counter = 0;
		foreach (int n in weights) {
			// Zero weights are never picked. If every weight is zero, the loop finds nothing and
			// index 0 is returned.
			if (n > 0) {
				currentWeightIndex += n;
				if (rand < currentWeightIndex) {
					return counter;
				}
			}
			counter++;

		}
		return 0;
	}

	/// <summary>
	/// Random Vector3 between x[-1,1], y[-1,1], z[-1,1]
	/// </summary>
	public static Vector3 Vector3Normalized() {
		// Normalising a point drawn from the cube gives directions that lean towards the cube's
		// corners, not a uniform spread over the sphere.
		Vector3 ret = new Vector3(FloatInterval(-1, 1), FloatInterval(-1, 1), FloatInterval(-1, 1));
		ret.Normalize();
		return ret;
	}

	public static Color Color() {
		return new Color((float)random.NextDouble(), (float)random.NextDouble(), (float)random.NextDouble());
	}

	public static Color Color(Color mix) {
		// Each channel ends up in [mix/2, mix/2 + 0.25). The random part is halved before it is
		// averaged with mix.
		float red = (float)random.NextDouble() * 0.5f;
		float green = (float)random.NextDouble() * 0.5f;
		float blue = (float)random.NextDouble() * 0.5f;

		red = (red + mix.r) * 0.5f;
		green = (green + mix.g) * 0.5f;
		blue = (blue + mix.b) * 0.5f;

		return new Color(red, green, blue);
	}

	/// <summary>
	/// Make new position in the box between minBoxPos and maxBoxPos (Vector3)
	/// </summary>
	public static Vector3 Position(Vector3 minBoxPos, Vector3 maxBoxPos) {
		return new Vector3(FloatInterval(minBoxPos.x, maxBoxPos.x),
		                   FloatInterval(minBoxPos.y, maxBoxPos.y),
		                   FloatInterval(minBoxPos.z, maxBoxPos.z));
	}
}
