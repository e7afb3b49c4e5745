using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace The_Headsman {

	/// <summary>
	/// This is a class of extra methods for angles, vectors and random values.
	/// </summary>
	static class MyMath {

		/// <summary>
		/// Here is our random generator for all random functions.
		/// </summary>
		private static Random randomize = new Random();

		/// <summary>
		/// This gets the angle of a vector.
		/// </summary>
		/// <param name="Vector">The vector to be checked.</param>
		/// <returns>The angle of the vector.</returns>
		public static float GetAngle(Vector2 Vector) {
			// Angle 0 points up (negative Y, screen space) and grows clockwise, so (1,0) gives
			// pi/2 and (0,1) gives pi; the result is in radians within [-pi, pi].
			return (float)Math.Atan2(Vector.X, -Vector.Y);
		}

		/// <summary>
		/// This gets the direction vector of an angle.
		/// </summary>
		/// <param name="Angle">The angle to be converted.</param>
		/// <returns>The direction vector of the angle.</returns>
		public static Vector2 GetVector(float Angle) {
			// Inverse of GetAngle: angle 0 gives (0,-1) and pi/2 gives (1,0), a unit vector in the
			// same convention.
			return new Vector2((float)Math.Sin(Angle), -(float)Math.Cos(Angle));
		}

		/// <summary>
		/// Point the second vector to the other.
		/// </summary>
		/// <param name="Source">Source.</param>
		/// <param name="Target">Target.</param>
		/// <returns>Normalized vector</returns>
		public static Vector2 PointTo(Vector2 Source, Vector2 Target) {
			Target -= Source;
			// Equal points give a zero vector, and normalizing it yields NaN components rather
			// than a direction.
			Target.Normalize();
			return Target;
		}

		/// <summary>
		/// Returns a random integer for a bounded number.
		/// </summary>
		/// <param name="Min">Minimum possible integer.</param>
		/// <param name="Max">Maximum possible integer.</param>
		public static int GetRandomInteger(int Min, int Max) {
			// Random.Next excludes its upper bound, so adding one makes Max reachable; Max of
			// int.MaxValue overflows.
			return randomize.Next(Min, Max + 1);
		}

		/// <summary>
		/// This gets a random double less than 1.
		/// </summary>
		public static double GetRandomDouble() {
			return randomize.NextDouble();
		}

		/// <summary>
		/// Lerps between two floats by a random amount.
		/// </summary>
		/// <param name="a">Least value.</param>
		/// <param name="b">Greatest value.</param>
		/// <returns>Lerp result</returns>
		public static float Lerp(float a, float b) {
			return MathHelper.Lerp(a, b, (float)randomize.NextDouble());
		}

		/// <summary>
		/// This checks the angle to make sure it lies within 360 degrees.
		/// </summary>
		/// <param name="angle">The angle to be wrapped</param>
		/// <returns>The angle in question, wrapped.</returns>
		public static float WrapAngle360(float angle) {

			// Bring a negative angle back up by a full turn.
			if (angle < 0) {
				// Wraps by one turn only, so inputs below -360 or at 720 and above stay outside
				// [0, 360).
				angle += 360;
			}

			// Bring an angle past a full turn back down.
			if (angle >= 360) {
				angle -= 360;
			}
			
			// And return the wrapped angle.
			return angle;
		}

		/// <summary>
		/// This method allows us to turn a rotation towards a desired angle.
		/// </summary>
		/// <param name="currentAngle">The current angle of rotation.</param>
		/// <param name="desiredAngle">The desired angle to move the rotation.</param>
		/// <param name="turnSpeed">The greatest amount to turn by.</param>
		/// <returns>The new angle from which to take the values.</returns>
		public static float Turn(float currentAngle, float desiredAngle, float turnSpeed) {
			// Wrapping the difference picks the shorter way round; from 3 to -3 radians the raw
			// gap is -6 but wraps to about 0.28, turning forward across pi.
			float a = MathHelper.WrapAngle(desiredAngle - currentAngle);
			// Limits each step to turnSpeed either way, so the angle eases toward the target and
			// stops on it once within reach.
			a = MathHelper.Clamp(a, -turnSpeed, turnSpeed);
			return MathHelper.WrapAngle(currentAngle + a);
		}

		/// <summary>
		/// This returns a random pastel colour.
		/// </summary>
		/// <returns>A random light colour.</returns>
		public static Color Color_Pastel() {
			// Each channel is 128 to 255, keeping colours light.
			return new Color((byte)randomize.Next(128, 256), (byte)randomize.Next(128, 256), (byte)randomize.Next(128, 256));
		}

		/// <summary>
		/// This returns a full random colour.
		/// </summary>
		/// <returns>A random colour for whatever.</returns>
		public static Color Color_All() {
			return new Color((byte)randomize.Next(0, 256), (byte)randomize.Next(0, 256), (byte)randomize.Next(0, 256));
		}

	}

}
