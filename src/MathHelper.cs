/*
 * Static float and double math helpers: angle conversion and wrapping, quaternion log, exp, slerp
 * and squad spline interpolation, a piecewise ease curve, cubic Bezier points, clamping,
 * comparison and a Newton-iteration square root. The squad methods build on GetQuatLog,
 * GetQuatExp, GetQuatConjugate and the local Slerp; the other methods stand alone.
 */
using UnityEngine;

public sealed class MathHelper {

	public const float E = 2.7182817f;
	public const float Log10E = 0.4342945f;
	public const float Log2E = 1.442695f;
	public const float Pi = 3.1415927f;
	public const float PiOver2 = 1.5707964f;
	public const float PiOver4 = 0.7853982f;
	public const float TwoPi = 6.2831855f;
	public const float Epsilon = 0.000001f;

    public static double Cubic(double x) {
        return x * x * x;
    }

    public static double Square(double x) {
        return x * x;
    }

    public static float Square(float x) {
        return x * x;
    }

    public static float ToRadians(float degrees) {
	    return (float) (degrees * System.Math.PI / 180.0f);
    }

    public static float ToDegrees(float radians) {
	    return (float) (radians * 180.0f / System.Math.PI);
    }

	public static float RadianNormalized(float angleRadians) {
		// C# % keeps the dividend's sign, so a negative remainder gets one turn added, giving [0,
		// 2π). Example: -π/2 becomes 3π/2.
		angleRadians = angleRadians % (((float)System.Math.PI) * 2f);
		if (angleRadians < 0)
			angleRadians += ((float)System.Math.PI) * 2f;

		return angleRadians;
	}

	public static float DegreeNormalized(float angleDegrees) {
		// Likewise -90 becomes 270 and 370 becomes 10.
		angleDegrees = angleDegrees % (360f);
		if (angleDegrees < 0)
			angleDegrees += 360f;

		return angleDegrees;
	}
	
	/// <summary>
	/// Wrap an angle between -180 and +180
	/// </summary>
	/// <param name="angle">
	/// A <see cref="System.Single"/>
	/// </param>
	/// <returns>
	/// A <see cref="System.Single"/>
	/// </returns>
	public static float WrapAngle(float angle) {
		// With a 2π divisor, IEEERemainder returns a value in [-π, π]; for example 3π/2 becomes
		// -π/2. The checks below keep the result in (-π, π].
		angle = (float)System.Math.IEEERemainder(angle, System.Math.PI * 2);
		if (angle <= -(float)System.Math.PI) {
			angle += (float)System.Math.PI * 2;
		} else if (angle > (float)System.Math.PI) {
			angle -= (float)System.Math.PI * 2;
		}
		return angle;
	}

	/// <summary>
	/// Quaternion length
	/// </summary>
	public static float GetQuatLength(Quaternion q) {
		return Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
	}

	/// <summary>
	/// Get conjugate of quaternion
	/// </summary>
	public static Quaternion GetQuatConjugate(Quaternion q) {
		return new Quaternion(-q.x, -q.y, -q.z, q.w);
	}

	/// <summary>
	/// Get Log of quaternion
	/// </summary>
	public static Quaternion GetQuatLog(Quaternion q) {
		// For a unit quaternion (cos θ, v sin θ) this yields (0, v θ). When |w| ≥ 1 or sin θ is
		// near zero, x, y and z stay unscaled and only w becomes 0.
		Quaternion result = q;
		result.w = 0;
		if (Mathf.Abs(q.w) < 1.0f) {
			float angle = Mathf.Acos(q.w);
			float sin = Mathf.Sin(angle);
			if (Mathf.Abs(sin) > 0.0001f) {
				float scale = angle / sin;
				result.x = q.x * scale;
				result.y = q.y * scale;
				result.z = q.z * scale;
			}
		}
		return result;
	}

	/// <summary>
	/// Get exponential of quaternion
	/// </summary>
	public static Quaternion GetQuatExp(Quaternion q) {
		// Inverse of GetQuatLog: (0, v) becomes (cos|v|, v sin|v| / |v|). When sin|v| is near
		// zero, x, y and z are kept as given.
		Quaternion result = q;
		float length = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z);
		float sin = Mathf.Sin(length);
		result.w = Mathf.Cos(length);
		if (Mathf.Abs(sin) > 0.0001f) {
			float scale = sin / length;
			result.x = scale * q.x;
			result.y = scale * q.y;
			result.z = scale * q.z;
		}
		return result;
	}

	/// <summary>
	/// Get squad of quaternion (spline interpolation)
	/// </summary>
	public static Quaternion GetQuatSquad(float t, Quaternion q0, Quaternion q1, Quaternion a0, Quaternion a1) {
		// c = 2t(1 - t) is 0 at both ends and 0.5 at t = 0.5. The result is therefore q0 at t = 0
		// and q1 at t = 1, with a0 and a1 shaping the middle.
		float c = 2.0f * t * (1.0f - t);
		Quaternion slerpA = Slerp(q0, q1, t);
		Quaternion slerpB = Slerp(a0, a1, t);
		return Slerp(slerpA, slerpB, c);
	}

	/// <summary>
	/// Get intermediate quaternion angle (smoothing improved)
	/// </summary>
	public static Quaternion GetSquadIntermediate(Quaternion q0, Quaternion q1, Quaternion q2) {
		// Using the conjugate as the inverse holds only for unit quaternions. The result is q1 ·
		// exp(-(log(q1⁻¹q0) + log(q1⁻¹q2)) / 4), the control point at q1 for GetQuatSquad.
		Quaternion q1Inverse = GetQuatConjugate(q1);
		Quaternion p0 = GetQuatLog(q1Inverse * q0);
		Quaternion p2 = GetQuatLog(q1Inverse * q2);
		Quaternion sum = new Quaternion(-0.25f * (p0.x + p2.x), -0.25f * (p0.y + p2.y), -0.25f * (p0.z + p2.z), -0.25f * (p0.w + p2.w));
		Quaternion result = q1 * GetQuatExp(sum);
		return result;
	}

	public static float Ease(float t, float k1, float k2) {
		// sum is the unnormalised curve value at t = 1, so t = 1 maps to 1 and t = 0 to 0. Example
		// with k1 = 0.2 and k2 = 0.8: sum ≈ 0.855, and t = 0.5 gives 0.427 / 0.855 = 0.5.
		float sum = (k1 * 2 / Mathf.PI + k2 - k1 + (1 - k2) * 2 / Mathf.PI);
		float result;

		// The curve is a sine ease-in on [0, k1), a slope-1 line on [k1, k2) and a sine ease-out
		// on [k2, 1]. The pieces meet with equal values and slopes. The branches divide by k1 and
		// by 1 - k2.
		if (t < k1) {
			result = (k1 * (2 / Mathf.PI) * (Mathf.Sin((t / k1) * (Mathf.PI / 2) - (Mathf.PI / 2)) + 1));
		} else if (t < k2) {
			result = 2 * k1 / Mathf.PI + t - k1;
		} else {
			result = 2 * k1 / Mathf.PI + k2 - k1 + (1 - k2) * (2 / Mathf.PI) * Mathf.Sin(((t - k2) / (1 - k2)) * (Mathf.PI / 2));
		}

		return result / sum;
	}


	/// <summary>
	/// Spherical interpolation between two quaternions
	/// </summary>
	public static Quaternion Slerp(Quaternion p, Quaternion q, float t) {
	    Quaternion result;
	    float cosine = Quaternion.Dot(p, q);
	    if (1 + cosine > 0.00001) {
	        float angle, angleSin, angleSinInv;
			// When p and q are nearly equal, weights 1 - t and t replace the sine weights, which
			// avoids dividing by a near-zero sin(angle).
			if (1 - cosine > 0.00001) {
				angle = Mathf.Acos(cosine);
				angleSinInv = 1.0f / Mathf.Sin(angle);
				angleSin = Mathf.Sin((1 - t) * angle) * angleSinInv;
				angleSinInv = Mathf.Sin(t *  angle) * angleSinInv;
			} else {
				angleSin = 1 - t;
				angleSinInv = t;
			}
			result.x = angleSin * p.x + angleSinInv * q.x;
			result.y = angleSin * p.y + angleSinInv * q.y;
			result.z = angleSin * p.z + angleSinInv * q.z;
			result.w = angleSin * p.w + angleSinInv * q.w;
		} else {
			// Nearly opposite case: q is ignored, and p turns towards (-p.y, p.x, -p.w, p.z),
			// which is perpendicular to p.
			float angleSin = Mathf.Sin((1 - t) * MathHelper.Pi * 0.5f);
			float angleSinInv = Mathf.Sin(t * MathHelper.Pi * 0.5f);
			result.x = angleSin * p.x - angleSinInv * p.y;
			result.y = angleSin * p.y + angleSinInv * p.x;
			result.z = angleSin * p.z - angleSinInv * p.w;
			result.w = angleSin * p.w + angleSinInv * p.z;
		}

	    return result;
    }

	/// <summary>
	/// Calculate bezier interpolation based on 4 points, and the distance along the path (0.0 - 1.0)
	/// </summary>
	public static Vector3 CalculateBezier(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4, float distance) {
	    // Cubic Bernstein weights: distance 0 gives p1 and 1 gives p4, while 0.5 weights the
	    // points 1/8, 3/8, 3/8, 1/8. p2 and p3 shape the curve without lying on it.
	    float oneMinusDistance = 1 - distance;
	    Vector3 point = p1 * (oneMinusDistance * oneMinusDistance * oneMinusDistance) +
	                	p2 * (3 * oneMinusDistance * oneMinusDistance * distance) +
	                 	p3 * (3 * oneMinusDistance * distance * distance) +
	                 	p4 * (distance * distance * distance);
	    return point;
    }

	/// <summary>
	/// Clamps each component of the vector between min and max
	/// </summary>
	public static Vector3 ClampComponents(Vector3 v, float min, float max) {
		v.x = Mathf.Clamp(v.x, min, max);
		v.y = Mathf.Clamp(v.y, min, max);
		v.z = Mathf.Clamp(v.z, min, max);
		return v;
	}

	/// <summary>
	/// Clamps the maximum, and minimum magnitude of a vector
	/// </summary>
	public static Vector3 ClampMagnitude(Vector3 v, float min, float max) {
		// A zero vector normalizes to zero, so it stays zero even when min is positive.
		float mag = Mathf.Clamp(v.magnitude, min, max);
		return v.normalized * mag;
	}

	/// <summary>
	/// Clamp the specified value within a range.
	/// </summary>
	/// <param name="value">Value.</param>
	/// <param name="min">Minimum.</param>
	/// <param name="max">Max.</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T Clamp<T>(T value, T min, T max) where T : System.IComparable<T> {
		T result = value;
		if (value.CompareTo(max) > 0)
			result = max;
		else if (value.CompareTo(min) < 0)
			result = min;
		return result;
	}

	public static float Lerp(float a, float b, float ratio) {
		// ratio is not clamped, so values outside [0, 1] extrapolate.
		return (1f - ratio) * a + ratio * b;
	}
	
	public static bool Approximately(float one, float another) {
		// The tolerance is absolute, not scaled by the size of the values.
		return Mathf.Abs((one - another)) <= Epsilon;
	}

	public static T Max<T>(T value1, T value2) where T : System.IComparable<T>  {
		// On a tie value1 is returned; Min does the same.
		if (value1.CompareTo(value2) < 0)
			return value2;
		else
			return value1;
	}

	public static T Min<T>(T value1, T value2) where T : System.IComparable<T>  {
		if (value1.CompareTo(value2) > 0)
			return value2;
		else
			return value1;
	}
	
	// Decompose the value into significand and exponent
	// apply the estimation
	// compose back
	public static float FastSqrt(float x) {
		if (x <= 0f)
			return 0f; 
		
		float exp = 1f;   
		// Each step scales x by 100 and the root by 10, until x lies in [1, 100].
		while (x < 1f) {
			x *= 100f;
			exp *= 0.1f;
		}
		
		while (x > 100f) {
			x *= 0.01f;
			exp *= 10f;
		}
		
		float result;
		// A fixed first guess is used for each half of that range, followed by three Newton steps
		// r = (r + x / r) / 2. Example 0.04: it is scaled to 4 with exp 0.1. Guess 1.741 then
		// gives 2.019, 2.0001 and 2.0000, so the result is ≈0.2.
		if (x > 10f) {
			result = 5.51f;
		} else {
			if (x == 1f)
				return x * exp;
			
			result = 1.741f;
		}  

		result = 0.5f * (result + x / result);
		result = 0.5f * (result + x / result);
		result = 0.5f * (result + x / result);
		
		return result * exp;		
	}	

	public static double FastSqrt(double x) {
		// Same scaling and three Newton steps in double precision.
		if (x <= 0d)
			return 0d;
		
		double exp = 1d;  
		
		
		while (x < 1d) {
			x *= 100d;
			exp *= 0.1;
		}
		
		while (x > 100d) {
			x *= 0.01;
			exp *= 10d;
		}
		
		double result;
		if (x > 10d) {
			result = 5.51d;
		} else {
			if (x == 1d)
				return x * exp;
			result = 1.741d;
		}  
		
		result = 0.5d * (result + x / result);
		result = 0.5d * (result + x / result);
		result = 0.5d * (result + x / result);
		
		return result * exp;		
	}	
}
