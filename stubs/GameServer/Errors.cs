// Stand-in for the game's server: the error ids it answers with (`error_id`) and their English texts (`error_info`).
using System;

namespace GameServer
{
	public static partial class ErrorIds
	{
		public const int BadRequest = 1;
		public const int UnknownAction = 2;
		public const int MissingCredentials = 3;
		// The game's ServerRequestManager.SVR_ERROR_SESSION_WRONG.
		public const int SessionWrong = 4;
		public const int UnknownLogin = 5;
		public const int WrongPassword = 6;
		public const int InvalidEmail = 7;
		public const int MissingUsername = 8;
		public const int MissingPassword = 9;
		public const int EmailTaken = 10;
		public const int UsernameTaken = 11;
		public const int UnknownEmail = 12;
		public const int MissingFacebookId = 13;
		public const int UnknownOneTimeKey = 14;
		public const int BadValidation = 15;
		public const int FacebookNotRegistered = 16;
		public const int FacebookTaken = 17;
	}

	/// <summary>A refused request: answered as { "error_id": Id, "error_info": Info }.</summary>
	public sealed class ServerError : Exception
	{
		public readonly int Id;
		public readonly string Info;
		public readonly int HttpStatus;

		public ServerError(int i_Id, string i_Info, int i_HttpStatus = 200) : base(i_Info)
		{
			Id = i_Id;
			Info = i_Info;
			HttpStatus = i_HttpStatus;
		}
	}
}
