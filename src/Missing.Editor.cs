// Temporary (Editor): the game's own members that a later issue writes for real. Every body throws.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using UnityEngine;

public static class BloxxColorSpace
{
	public const int NB_BASE_HUES = 0;
	public const int NB_BASE_LIGHTNESSES = 0;
	public const int NB_BASE_SATURATIONS = 0;
	public static ColorSpaceShape COLOR_SPACE_SHAPE { get { throw new NotImplementedException(); } }
	public static float SubGrayscaleLightnessStep { get { throw new NotImplementedException(); } }
	public static float SubLightnessStep { get { throw new NotImplementedException(); } }
	public static Color[] GetBaseColors() { throw new NotImplementedException(); }
	public static Vector3[] GetBaseColorsPositions() { throw new NotImplementedException(); }
}

public class ButtonTexturePanel : MonoBehaviour
{
	public UIRadioBtn m_BtnTexture;
	public EditorBlock m_TextureBlock;
	public void SetInfos(Color color, string material) { throw new NotImplementedException(); }
}

public enum ColorSpaceShape
{
	Orthogonal, DoubleHexagonalPyramid
}

public class EditorBlock : MonoBehaviour
{
	public Color BaseColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public bool Bigger { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public TBlockColor BlockDisplayColor { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public string BlockMaterial { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
	public TBlockUsage Usage { get { throw new NotImplementedException(); } set { throw new NotImplementedException(); } }
}

public class LevelEditorScreen : UIScreen
{
	public void DoQuittingTheScene() { throw new NotImplementedException(); }
	public void ModifyStylesPalette(ReadOnlyCollection<GameObject> palette) { throw new NotImplementedException(); }
}

public enum TBlockColor
{
	BaseColor
}

public enum TBlockUsage
{
	PlacedOnCanvas
}
