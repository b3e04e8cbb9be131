using System;

namespace TorvoTia
{
	/// <summary>
	/// Each value equals its three-digit reply code, so a parsed reply number casts straight to
	/// this type. A number not listed casts to an unnamed value instead of failing. The first digit
	/// gives the reply class, as in the FTP standard: 1 preliminary, 2 completed, 3 more input
	/// needed, 4 temporary failure, 5 permanent failure. Undefined_0 is zero and therefore the
	/// default of an unset code.
	/// </summary>
	public enum FTPCode : uint
	{
		/// 000: Undefined status.
		Undefined_0 = 000,

		/// 110: Restart Marker Reply, which a server must have received already.
		RestartMarker_110 = 110,

		/// 120: Service not available so interrupted.
		/// Reply is received in less then NNN minutes.
		/// Client should re-login.
		ServiceTemporarilyNotAvailable_120 = 120,

		/// 125: Data connection is already open; transfer starts.
		DataAlreadyOpen_125 = 125,

		/// 150: File status is okay, and opening data connection.
		OpeningData_150 = 150,

		/// 200: Standard command well-received.
		CommandOK_200 = 200,

		/// 202: The command is not supported by the server.
		CommandExtraneous_202 = 202,

		/// 212: Received directory status.
		DirectoryStatus_212 = 212,

		/// 213: Received file status.
		FileStatus_213 = 213,

		/// 215: This is an answer of the SYST
		SystemType_215 = 215,

		/// 220: Service is ready for new user
		SendUserCommand_220 = 220,

		/// 221: Response to QUIT
		ClosingControl_221 = 221,

		/// 226: Data connection is being closed by Server
		/// the requested file was downloaded or uploaded.
		ClosingData_226 = 226,

		/// 227: Server is entering passive mode.
		EnteringPassive_227 = 227,

		/// No account problems for the current user.
		LoggedInProceed_230 = 230,

		/// Server wants client to re-login with SSL/TLS secure authorization.
		ServerWantsSecureSession_234 = 234,

		/// Requested file action okay, and completed.
		FileActionOK_250 = 250,

		/// 257: Pathname created.
		PathnameCreated_257 = 257,

		/// 331: User name is okay, password needed.
		SendPasswordCommand_331 = 331,

		/// 332: Current account does not exist on the server.
		NeedLoginAccount_332 = 332,

		/// 350: File exists, but no enough information is provided.
		FileCommandPending_350 = 350,

		/// 421: Cannot open control connection.
		ServiceNotAvailable_421 = 421,

		/// 425: Cannot open data connetion.
		CantOpenData_425 = 425,

		/// 426: Transfer aborted.
		ConnectionClosed_426 = 426,

		/// 450: The requested file action not taken.
		ActionNotTakenFileUnavailableOrBusy_450 = 450,

		/// 451: Action aborted, because of a local error.
		ActionAbortedLocalProcessingError_451 = 451,

		/// 452: Action not take because of insufficient storage space on the server.
		ActionNotTakenInsufficientSpace_452 = 452,

		/// 500: Command unrecognized, wrong syntax, or too long.
		CommandSyntaxError_500 = 500,

		/// 501: The arguments are not okay.
		ArgumentSyntaxError_501 = 501,

		/// 502: The command doesn't implemented or no permisiion for user.
		CommandNotImplemented_502 = 502,

		/// 503: Improper command sequence.
		BadCommandSequence_503 = 503,

		/// 530: Login authentication failed, or access denied.
		NotLoggedIn_530 = 530,

		/// 532
		AccountNeeded_532 = 532,

		/// 550: Action not taken, because the file not found, or no access permission.
		ActionNotTakenFileUnavailable_550 = 550,

		/// 551
		ActionAbortedUnknownPageType_551 = 551,

		/// 552: Requested file action aborted, because of exceeding storage allocation.
		FileActionAborted_552 = 552,

		/// 553: Requested action not taken, because of invalid filename.
		ActionNotTakenFilenameNotAllowed_553 = 553,

	};
}
