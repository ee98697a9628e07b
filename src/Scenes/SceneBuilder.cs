/*
 * \file SceneBuilder.cs
 * \brief Helpers the scenes use to build their objects in code.
 */
using UnityEngine;

/*! \class SceneBuilder
 *  \brief Creates the plain objects the scripts are wired to: no art, only what the scripts use.
 */
public static class SceneBuilder
{
	/*! \brief A new object under i_Parent (none: a root), on i_Parent's layer. */
	public static GameObject Create(string i_Name, Transform i_Parent)
	{
		GameObject vObject = new GameObject(i_Name);
		if (i_Parent != null)
		{
			vObject.transform.parent = i_Parent;
			vObject.layer = i_Parent.gameObject.layer;
		}
		return vObject;
	}

	/*! \brief A root object carrying T, kept across level loads. */
	public static T Manager<T>(string i_Name) where T : Component
	{
		GameObject vObject = new GameObject(i_Name);
		Object.DontDestroyOnLoad(vObject);
		return vObject.AddComponent<T>();
	}

	public static SpriteText Text(string i_Name, Transform i_Parent)
	{
		return Create(i_Name, i_Parent).AddComponent<SpriteText>();
	}

	/*! \brief A button that runs i_Method of i_Target when tapped. */
	public static UIButton Button(string i_Name, Transform i_Parent, MonoBehaviour i_Target, string i_Method)
	{
		UIButton vButton = Create(i_Name, i_Parent).AddComponent<UIButton>();
		vButton.scriptWithMethodToInvoke = i_Target;
		vButton.methodToInvoke = i_Method;
		return vButton;
	}
}
