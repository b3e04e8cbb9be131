using System.Collections.Generic;
using System.Text;

namespace TorvoTia
{
	public enum FtpConnectionMode
	{
		Active,
		Passive,
	};

	public enum FtpTransferType
	{
		Ascii,
		Binary,
		AsciiNonPrint
	};

	public enum FtpFileListStyle
	{
		UnixStyle,
		WindowsStyle,
		Unknown
	};

	public enum FtpProtectionType
	{
		// Private (Secure)
		P,
		// Clear
		C
	}

	/// <summary>
	/// None is first and so is the default value of an unset field.
	/// </summary>
	public enum SslType
	{
		None,
		Disabled = None,
		AuthSsl,
		AuthTls,
		ImplicitSsl,
	}

	public enum FtpState
	{
		/// <summary>
		/// Values follow declaration order and match the numbers in these comments. Inserting or
		/// moving a member renumbers every later state.
		/// </summary>
		Ready,					/// State 000: Ready (Not Connected)
		Connecting,             /// State 001: Connecting

		Connected,              /// State 002: Connected

		CustomCommand,          /// State 003: CustomCommand
		EnablingSsl,            /// State 004: EnablingSsl
		EnabledSsl,             /// State 005: EnabledSsl
		LISTal,                 /// State 006: List
		LoggedIn,               /// State 007: LoggedIn
		PASS,                   /// State 008: Password
		PASV,                   /// State 009: Passive
		PBSZ,                   /// State 010: ProtectionBufferSize
		PWD,                    /// State 011: PrintWorkingDirectory
		SYST,                   /// State 012: SystemType
		USER,                   /// State 013: User

		Transferring,           /// State 014: Transferring
		TransferAborted,		/// State 015: Transfer Aborted

		QUIT					/// State 016: QUIT

	};
}
