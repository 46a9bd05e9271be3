/*
 * Gives easing curves that map a progress value t, expected in 0..1, to an eased value. Each curve
 * class implements IEasing with in, out and in-out forms and has a Factory method that returns a
 * new instance. Most in-out forms go through InOutHelper, which joins the curve's own in and out
 * halves. Back writes its own in-out formula.
 */
using UnityEngine;

public interface IEasing
{
    float EaseIn(float t);
    float EaseOut(float t);
    float EaseInOut(float t);
}

public static class Easing
{
    public enum EasingType { In, Out, InOut }

	/// <summary>
	/// The first half plays EaseIn at double speed scaled into 0..0.5. The second half plays
	/// EaseOut shifted into 0.5..1. For t=0.75 the result is EaseOut(0.5)/2+0.5.
	/// </summary>
	public static float InOutHelper( IEasing ease, float t )
	{
		if( t <= 0.5f )
			return ease.EaseIn( t * 2 ) / 2;
		return ease.EaseOut( ( t - 0.5f ) * 2 ) / 2 + 0.5f;
	}

	public sealed class Linear : IEasing
	{
        public static Linear Factory()
        {
		    return new Linear();
        }

        public float EaseIn(float t)
		{
			return t;
		}

		public float EaseOut(float t)
		{
			return t;
		}

		public float EaseInOut(float t)
		{
			return t;
		}
	}

	public sealed class Quartic : IEasing
	{		
        public static Quartic Factory()
        {
		    return new Quartic();
        }

        public float EaseIn(float t)
		{
			return Mathf.Pow( t, 4 );
		}

		public float EaseOut(float t)
		{
			// Same as 1−(t−1)⁴, which mirrors EaseIn about the point (0.5, 0.5).
			return ( Mathf.Pow( t - 1, 4 ) - 1 ) * -1;
		}

		public float EaseInOut(float t)
		{			
			return Easing.InOutHelper(this,t);
		}
	}

	public sealed class Quintic : IEasing
	{		
        public static Quintic Factory()
        {
		    return new Quintic();
        }

        public float EaseIn(float t)
		{
			return Mathf.Pow( t, 5 );
		}

		public float EaseOut(float t)
		{
			return Mathf.Pow( t - 1, 5 ) + 1;
		}

		public float EaseInOut(float t)
		{			
			return Easing.InOutHelper(this,t);
		}
	}

	public sealed class Sinusoidal : IEasing
	{
        public static Sinusoidal Factory()
        {
            return new Sinusoidal();
        }

        public float EaseIn(float t)
        {
            return Mathf.Sin( ( t - 1 ) * ( Mathf.PI / 2 ) ) + 1;
        }

        public float EaseOut(float t)
        {
            return Mathf.Sin( t * ( Mathf.PI / 2 ) );
        }

        public float EaseInOut(float t)
        {
    		return Easing.InOutHelper(this,t);
        }
    }

	public sealed class Exponential : IEasing
	{
        public static Exponential Factory()
        {
            return new Exponential();
        }

        public float EaseIn(float t)
		{
			// Never quite reaches 0: at t=0 it returns 2⁻¹⁰, about 0.000977.
			return Mathf.Pow( 2, 10 * ( t - 1 ) );
		}

		public float EaseOut(float t)
		{
			return (Mathf.Pow( 2, -10 * t ) - 1) * -1;
		}

		public float EaseInOut(float t)
		{
			return Easing.InOutHelper(this,t);
		}
	}

	public sealed class Circular : IEasing
	{
        public static Circular Factory()
        {
            return new Circular();
        }

        public float EaseIn(float t)
        {
            // Same as 1−√(1−t²), a quarter circle rising from 0 to 1.
            return -1 * Mathf.Sqrt( 1 - t * t ) + 1;
        }

        public float EaseOut(float t)
        {
            return Mathf.Sqrt( 1 - Mathf.Pow( t - 1, 2 ) );
        }

        public float EaseInOut(float t)
        {
            return Easing.InOutHelper(this,t);
        }
    }

	public sealed class Back : IEasing
	{
        public static Back Factory()
        {
		    return new Back();
        }

        const float s = 1.70158f;
		const float s2 = 2.5949094f;

        public float EaseIn(float t)
		{
			// Dips below zero before it rises. At t=0.5 it gives 0.25·(2.70158·0.5−1.70158) ≈
			// −0.088.
			return t * t * ( ( s + 1 ) * t - s );
		}

		public float EaseOut(float t)
		{
			// t is made smaller by one before use, so the curve overshoots above 1 near the end
			// and then settles to 1 at t=1.
			return --t * t * ( ( s + 1 ) * t + s ) + 1;
		}

		public float EaseInOut(float t)
		{
			// t is doubled in place. The second branch then moves it back by 2, so both halves use
			// a value near 0.
			if( ( t *= 2 ) < 1 )
				return 0.5f * ( t * t * ( ( s2 + 1 ) * t - s2 ) );
			return 0.5f * ( ( t -= 2 ) * t * ( ( s2 + 1 ) * t + s2 ) + 2 );
		}
	}

	public sealed class Bounce : IEasing
	{
        public static Bounce Factory()
        {
		    return new Bounce();
        }

        public float EaseIn(float t)
		{
			// Mirrors EaseOut in time and value, so the bounces happen at the start.
			return 1 - this.EaseOut( 1 - t );
		}

		public float EaseOut(float t)
		{
			// Four parabolas with the same curvature, cut at 4/11, 8/11 and 10/11. At t=1 the last
			// one gives 7.5625·(0.5/11)² + 0.984375 = 1.
			if( t < 4 / 11.0f )
				return 7.5625f * t * t;
			if( t < 8 / 11.0f )
			{
				t -= 6 / 11.0f;
				return 7.5625f * t * t + 0.75f;
			}
			if( t < 10 / 11.0f )
			{
				t -= 9 / 11.0f;
				return 7.5625f * t * t + 0.9375f;
			}
			t -= 10.5f / 11.0f;
			return 7.5625f * t * t + 0.984375f;
		}

		public float EaseInOut(float t)
		{			
			return Easing.InOutHelper(this,t);
		}
	}

	public sealed class Elastic : IEasing
	{
        public static Elastic Factory()
        {
		    return new Elastic();
        }

        const float p = 0.3f;
		private float a = 1;

        private float Calc(float t, bool easingIn)
        {
            // The end points are returned exactly, because the formulas below only come close to 0
            // and 1 there.
            if( t==0 || t==1 ) return t;
            
            float s;
			// a is fixed at 1, so s = 0.3·asin(1)/(2π) = 0.075.
			if( this.a < 1 )
				s = p * 0.25f;
			else
				s = p * Mathf.Asin( 1 / this.a ) / ( 2 * Mathf.PI );
								

			if (easingIn)
            {
			    return -( this.a * Mathf.Pow( 2f, 10f * ( t -= 1 ) ) * Mathf.Sin( ( t - s ) * ( 2 * Mathf.PI ) / p ) );
            }
			else
            {
			    return this.a * Mathf.Pow( 2f, -10f * t ) * Mathf.Sin( ( t - s ) * ( 2 * Mathf.PI ) / p ) + 1;
            }
        }

        public float EaseIn(float t)
        {
            return this.Calc(t, true);
        }

		public float EaseOut(float t)
		{
			return this.Calc(t, false);
		}

		public float EaseInOut(float t)
		{
            return Easing.InOutHelper(this,t);
		}
	}	
}
