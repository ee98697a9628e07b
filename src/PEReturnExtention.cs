/*
 * \file PEReturnExtention.cs
 * \brief Contains definition of PEReturnExtention class.
 */
using System;
using System.Globalization;

/*! \class PEReturnExtention
 *  \brief Conversions of the values of a decoded server reply (double, integer types or numeric strings).
 */
public static class PEReturnExtention
{
	public static int PEToInt(this object i_Value)
	{
		return (int)ToDouble(i_Value);
	}

	public static uint PEToUint(this object i_Value)
	{
		return (uint)ToDouble(i_Value);
	}

	private static double ToDouble(object i_Value)
	{
		if (i_Value == null)
		{
			return 0;
		}
		return Convert.ToDouble(i_Value, CultureInfo.InvariantCulture);
	}
}
