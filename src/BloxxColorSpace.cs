/*
 * \file BloxxColorSpace.cs
 * \brief Contains definition of BloxxColorSpace class and ColorSpaceShape enum.
 */
using UnityEngine;

/*! \brief How the level editor lays out its base colours. */
public enum ColorSpaceShape
{
	Orthogonal, DoubleHexagonalPyramid
}

/*! \class BloxxColorSpace
 *  \brief The level editor's base colours (HSL): first the greys from black to white, then for each hue its
 *  saturations, each in its lightnesses. The tints of a colour are lightness sub-steps around it.
 */
public static class BloxxColorSpace
{
	public const int NB_BASE_HUES = 6;
	public const int NB_BASE_SATURATIONS = 2;
	public const int NB_BASE_LIGHTNESSES = 3;

	// The pure hues (saturation 1, lightness 0.5); the free colours of InventoryManager are among them.
	private static readonly Color[] m_Hues = new Color[] {
		new Color(1f, 0f, 0f), new Color(1f, 156f / 255f, 0f), new Color(1f, 1f, 0f),
		new Color(0f, 1f, 0f), new Color(0f, 0f, 1f), new Color(0.5f, 0f, 1f)
	};
	private static readonly float[] m_Saturations = new float[] { 1f, 0.5f };
	private static readonly float[] m_Lightnesses = new float[] { 0.3f, 0.5f, 0.7f };

	/*! \brief The layout of the palette (a setting). */
	public static ColorSpaceShape COLOR_SPACE_SHAPE { get; set; } = ColorSpaceShape.DoubleHexagonalPyramid;

	/*! \brief Lightness between two tints of a colour: two steps each way stay between its base lightnesses. */
	public static float SubLightnessStep
	{
		get { return 0.05f; }
	}

	/*! \brief Lightness between two tints of black or white: four steps stay short of the middle grey. */
	public static float SubGrayscaleLightnessStep
	{
		get { return 0.1f; }
	}

	/*! \brief Every base colour, each once: NB_BASE_LIGHTNESSES greys, then the colours hue by hue. */
	public static Color[] GetBaseColors()
	{
		Color[] vColors = new Color[NB_BASE_LIGHTNESSES + NB_BASE_HUES * NB_BASE_SATURATIONS * NB_BASE_LIGHTNESSES];
		for (int i = 0; i < NB_BASE_LIGHTNESSES; ++i)
		{
			float vGrey = (float)i / (NB_BASE_LIGHTNESSES - 1);
			vColors[i] = new Color(vGrey, vGrey, vGrey);
		}
		int vIndex = NB_BASE_LIGHTNESSES;
		foreach (Color vHue in m_Hues)
		{
			foreach (float vSaturation in m_Saturations)
			{
				foreach (float vLightness in m_Lightnesses)
				{
					// The hue's channels scaled around the lightness by the chroma keep its hue.
					float vChroma = (1f - Mathf.Abs(2f * vLightness - 1f)) * vSaturation;
					vColors[vIndex++] = new Color(vLightness + (vHue.r - 0.5f) * vChroma,
						vLightness + (vHue.g - 0.5f) * vChroma, vLightness + (vHue.b - 0.5f) * vChroma);
				}
			}
		}
		return vColors;
	}

	/*! \brief The place of each base colour (parallel to GetBaseColors), in block distances, for COLOR_SPACE_SHAPE.
	 *
	 * Orthogonal: the greys on row 0, then one row per hue going down. DoubleHexagonalPyramid: black and white at
	 * the two apexes, the middle grey at the centre, and between them one hexagon per lightness (hue as angle,
	 * saturation as radius), the middle one the widest.
	 */
	public static Vector3[] GetBaseColorsPositions()
	{
		Vector3[] vPositions = new Vector3[NB_BASE_LIGHTNESSES + NB_BASE_HUES * NB_BASE_SATURATIONS * NB_BASE_LIGHTNESSES];
		int vPerRow = NB_BASE_SATURATIONS * NB_BASE_LIGHTNESSES;
		for (int i = 0; i < vPositions.Length; ++i)
		{
			if (COLOR_SPACE_SHAPE == ColorSpaceShape.Orthogonal)
			{
				int vRow = i < NB_BASE_LIGHTNESSES ? 0 : (i - NB_BASE_LIGHTNESSES) / vPerRow + 1;
				int vColumn = i < NB_BASE_LIGHTNESSES ? i : (i - NB_BASE_LIGHTNESSES) % vPerRow;
				vPositions[i] = new Vector3(vColumn, -vRow, 0f);
			}
			else if (i < NB_BASE_LIGHTNESSES)
			{
				vPositions[i] = new Vector3(3.6f * (2f * i / (NB_BASE_LIGHTNESSES - 1) - 1f), 0f, 0f);
			}
			else
			{
				int vHue = (i - NB_BASE_LIGHTNESSES) / vPerRow;
				int vSaturation = (i - NB_BASE_LIGHTNESSES) % vPerRow / NB_BASE_LIGHTNESSES;
				int vLightness = (i - NB_BASE_LIGHTNESSES) % NB_BASE_LIGHTNESSES;
				float vCentre = 2.4f * (vLightness - (NB_BASE_LIGHTNESSES - 1) / 2f);
				float vRadius = (vSaturation == 0 ? 1f : 0.55f) * (vCentre == 0f ? 1f : 0.75f);
				float vAngle = vHue * Mathf.PI / 3f;
				vPositions[i] = new Vector3(vCentre + vRadius * Mathf.Cos(vAngle), vRadius * Mathf.Sin(vAngle), 0f);
			}
		}
		return vPositions;
	}
}
