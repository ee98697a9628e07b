/*
 * \file SbkExtensionMethods.cs
 * \brief Extension methods reinterpreting a float's bits as an unsigned integer and back.
 */
using System;

namespace SbkExtensionMethods
{
	public static class BinaryConversionExtensions
	{
		public static uint ToBinUInt32(this float i_Value)
		{
			return BitConverter.SingleToUInt32Bits(i_Value);
		}

		public static float ToBinSingle(this uint i_Value)
		{
			return BitConverter.UInt32BitsToSingle(i_Value);
		}
	}
}
