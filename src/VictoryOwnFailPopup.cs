/*
 * \file VictoryOwnFailPopup.cs
 * \brief Contains definition of VictoryOwnFailPopup class.
 */

/*! \class VictoryOwnFailPopup
 *  \brief The fail of a player's own, gallery or created level: as the quick play one (retry, or back to the
 *  screen the level was started from).
 */
public class VictoryOwnFailPopup : VictoryOfficialFailPopup
{
}
