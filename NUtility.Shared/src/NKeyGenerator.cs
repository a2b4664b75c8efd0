/*
 * Builds random strings of a given length from fixed character sets: 18 letters and the digits 2
 * to 9, so characters such as 'O', 'I', '0' and '1' never appear. Each position is drawn
 * separately through RNG.
 */
using System;

namespace NUtility.Shared
{
	public static class NKeyGenerator
	{
		#region Variables ################################################################################
		private static readonly char[] LETTERS = new[] { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'J', 'K', 'P', 'Q', 'R', 'S', 'T', 'X', 'Y', 'Z' };
		private static readonly char[] NUMBERS = new[] { '2', '3', '4', '5', '6', '7', '8', '9' };
		#endregion //Variables

		#region Methods ##################################################################################
		public static string GenerateAlpha( int length )
		{
			if( length <= 0 ) { throw new Exception("Invalid Length"); }
			
			var retVal = new char[length];
			for( var n = 0; n < length; ++n )
			{
				retVal[n] = RNG.Random( LETTERS );
			}
			return new string(retVal);
		}

		public static string GenerateAlphaNumeric( int length )
		{
			if( length <= 0 ) { throw new Exception("Invalid Length"); }

			var retVal = new char[length];
			for( var n = 0; n < length; ++n )
			{
				// A digit is taken when RNG.R.Next(3) returns 0, and a letter otherwise.
				retVal[n] = (RNG.R.Next(3)==0) ? RNG.Random( NUMBERS ) : RNG.Random( LETTERS );
			}
			return new string(retVal);
		}
		#endregion //Methods
	}
}
