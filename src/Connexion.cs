/*
 * \file Connexion.cs
 * \brief Contains definition of Connexion class.
 */

/*! \class Connexion
 *  \brief The result codes a server request hands to its callback (ServerRequestManager.SUCCESS is SUCCESS).
 */
public class Connexion
{
	public enum ResultCode
	{
		FAILURE = -1,
		SUCCESS = 1
	}
}
