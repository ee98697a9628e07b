/*
 * \file LevelEditorScreen.cs
 * \brief Contains definition of LevelEditorScreen class (the part the colour screen uses).
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/*! \class LevelEditorScreen
 *  \brief The level editor's screen. This part keeps the level's styles palette that the colour screen hands
 *  back, and leaves the editor's scene.
 */
public class LevelEditorScreen : UIScreen
{
	private List<GameObject> m_StylesPalette = new List<GameObject>();

	#region Properties
	/*! \brief The level's styles, as the colour screen last handed them back. */
	public ReadOnlyCollection<GameObject> StylesPalette
	{
		get { return m_StylesPalette.AsReadOnly(); }
	}
	#endregion

	/*! \brief Takes copies of the edited palette: the colour screen destroys its own blocks when it hides. */
	public void ModifyStylesPalette(ReadOnlyCollection<GameObject> i_Palette)
	{
		foreach (GameObject vStyle in m_StylesPalette)
		{
			Destroy(vStyle);
		}
		m_StylesPalette.Clear();
		foreach (GameObject vStyle in i_Palette)
		{
			GameObject vCopy = (GameObject)Instantiate(vStyle);
			vCopy.transform.parent = transform;
			vCopy.SetActiveRecursively(false);
			m_StylesPalette.Add(vCopy);
		}
	}

	/*! \brief Leaves the editor's scene: it loads again at the end of the frame, so what the caller keeps in
	 *  PersistenceManager first comes back to the screens that wake then. */
	public void DoQuittingTheScene()
	{
		Debug.Log("LevelEditorScreen: quitting the scene");
		Application.LoadLevel(Application.loadedLevelName);
	}
}
