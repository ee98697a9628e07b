/*
 * \file IGameData.cs
 * \brief Contains definition of IGameData interface.
 */
using System.IO;

/*! \interface IGameData
 *  \brief Game data kept in the player's profile file.
 *
 * A manager that implements it registers with ProfileManager, which calls it in ExecutionOrder order:
 * SaveGame writes the manager's XML fragment into the profile document, LoadGame reads it back from the
 * document's root (null when the profile has no file yet) and ResetData puts the data back to its defaults.
 */
public interface IGameData
{
	/*! \brief Place of this data among the others when the profile is loaded or saved. */
	ProfileManager.ExecutionOrder ExecutionOrder { get; }

	/*! \brief Writes this data's elements (children of the profile's root element). */
	void SaveGame(StreamWriter i_Writer);

	/*! \brief Reads this data from the profile's root element; null: no saved profile. */
	void LoadGame(XmlTool.XmlNode i_RootNode);

	/*! \brief Puts this data back to its defaults. */
	void ResetData();
}
