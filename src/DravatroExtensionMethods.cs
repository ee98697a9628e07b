/*
 * \file DravatroExtensionMethods.cs
 * \brief Extension methods on Color (HSL lightness) and GameObject (layers).
 */
using UnityEngine;

namespace DravatroExtensionMethods
{
	public static class ColorAndGameObjectExtensions
	{
		/*! \brief HSL lightness: the mean of the largest and smallest of r, g and b. */
		public static float getL(this Color i_Color)
		{
			return (Mathf.Max(i_Color.r, Mathf.Max(i_Color.g, i_Color.b)) + Mathf.Min(i_Color.r, Mathf.Min(i_Color.g, i_Color.b))) / 2f;
		}

		/*! \brief Sets the HSL lightness of the caller's colour, keeping its hue, saturation and alpha. */
		public static void setL(this ref Color i_Color, float i_Lightness)
		{
			float vMax = Mathf.Max(i_Color.r, Mathf.Max(i_Color.g, i_Color.b));
			float vMin = Mathf.Min(i_Color.r, Mathf.Min(i_Color.g, i_Color.b));
			float vL = (vMax + vMin) / 2f;
			float vDelta = vMax - vMin;
			float vL2 = Mathf.Clamp01(i_Lightness);
			if (vDelta <= 0f)
			{
				i_Color = new Color(vL2, vL2, vL2, i_Color.a);
				return;
			}
			float vS = vDelta / (1f - Mathf.Abs(2f * vL - 1f));
			float vH;
			if (vMax == i_Color.r)
			{
				vH = ((i_Color.g - i_Color.b) / vDelta + 6f) % 6f;
			}
			else if (vMax == i_Color.g)
			{
				vH = (i_Color.b - i_Color.r) / vDelta + 2f;
			}
			else
			{
				vH = (i_Color.r - i_Color.g) / vDelta + 4f;
			}
			float vC = (1f - Mathf.Abs(2f * vL2 - 1f)) * vS;
			float vX = vC * (1f - Mathf.Abs(vH % 2f - 1f));
			float vM = vL2 - vC / 2f;
			float vR = 0f, vG = 0f, vB = 0f;
			switch ((int)vH)
			{
				case 0: vR = vC; vG = vX; break;
				case 1: vR = vX; vG = vC; break;
				case 2: vG = vC; vB = vX; break;
				case 3: vG = vX; vB = vC; break;
				case 4: vR = vX; vB = vC; break;
				default: vR = vC; vB = vX; break;
			}
			i_Color = new Color(vR + vM, vG + vM, vB + vM, i_Color.a);
		}

		public static void SetLayerRecursively(this GameObject i_GameObject, int i_Layer)
		{
			i_GameObject.layer = i_Layer;
			foreach (Transform vChild in i_GameObject.transform)
			{
				vChild.gameObject.SetLayerRecursively(i_Layer);
			}
		}
	}
}
