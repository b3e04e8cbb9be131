/*
 * Wraps one TCP connection, optionally under TLS, as a text channel of CRLF-terminated lines, set
 * up either by dialing out with Connect or by calling Listen and then AcceptClient. After Connect
 * succeeds, a background thread reads lines and raises LineRead for each, unless ManualReading was
 * set beforehand; in that case callers pull data with ReadLine or Read. EnableSecureLayer upgrades
 * an open plain connection to TLS by swapping in a new reader and writer. Connect, Disconnect, the
 * read methods and SendLine catch exceptions into LastException instead of throwing; the reads
 * also clear IsConnected.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Timers;
using System.Security;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net.NetworkInformation;
using System.IO;

namespace TorvoTia
{
	public class SslStreamConnection
	{
		public delegate void ConnectedEvent(object sender, ConnectedEventArgs e);
		public delegate void DisconnectedEvent(object sender, DisconnectedEventArgs e);
		public delegate void LineReadEvent(object sender, LineReadEventArgs e);
		public delegate void LineSentEvent(object sender, LineSentEventArgs e);

		public TcpClient tcpClient;
		TcpListener tcpListener;
		public SslStream sslStream;
		public StreamReader sr;
		StreamWriter sw;
		Thread readingThread;

		/// <summary>
		/// Milliseconds. Applied to the socket and TLS stream only inside Connect and
		/// EnableSecureLayer, so changing it later does not affect an open connection.
		/// </summary>
		int timeout = 15000;

		string host;
		ushort port;
		bool isConnected = false;
		bool isSSL = false;
		Exception lastException = null;

		IPAddress listeningIp = IPAddress.Any;
		ushort listeningPort = 0;

		/// <summary>
		/// Must be set before Connect to take effect. AcceptClient never starts the reading thread,
		/// whatever this holds.
		/// </summary>
		bool manualReading = false;

		IPEndPoint localEndPoint;
		IPEndPoint remoteEndPoint;

		#region Properties

		public string Host
		{
			get { return host; }
			set { host = value; }
		}

		public ushort Port
		{
			get { return port; }
			set { port = value; }
		}

		public int Timeout
		{
			get { return timeout; }
			set { timeout = value; }
		}

		public bool IsConnected
		{
			get { return isConnected; }
			set { isConnected = value; }
		}

		public bool IsSSL
		{
			get { return isSSL; }
			set { isSSL = value; }
		}

		public Exception LastException
		{
			get { return lastException; }
			set { lastException = value; }
		}

		public IPAddress ListeningIp
		{
			get { return listeningIp; }
			set { listeningIp = value; }
		}

		public ushort ListeningPort
		{
			get { return listeningPort; }
			set { listeningPort = value; }
		}

		public bool ManualReading
		{
			get { return manualReading; }
			set { manualReading = value; }
		}

		public IPEndPoint LocalEndPoint
		{
			get { return localEndPoint; }
			set { localEndPoint = value; }
		}

		public IPEndPoint RemoteEndPoint
		{
			get { return remoteEndPoint; }
			set { remoteEndPoint = value; }
		}

		#endregion

		public SslStreamConnection(string host, ushort port, bool isSsl)
		{
			this.host = host;
			this.port = port;
			this.isSSL = isSsl;
		}

		public SslStreamConnection(System.Net.IPEndPoint ipe, bool isSsl)
			: this(ipe.Address.ToString(), (ushort)(ipe.Port), isSsl) { }

		public bool Connect()
		{
			isConnected = false;
			try
			{
				// Connect to the remote host using the hostname and port
				tcpClient = new TcpClient();
				// This call blocks without the configured timeout, because the timeouts are
				// assigned only after it returns.
				tcpClient.Connect(host, port);

				// Set client timeouts
				tcpClient.ReceiveTimeout = timeout;
				tcpClient.SendTimeout = timeout;

				if (isSSL)
				{
					// Setup client ssl/tls
					sslStream = new SslStream(tcpClient.GetStream(), false, new RemoteCertificateValidationCallback(CertificateValidation));
					sslStream.ReadTimeout = timeout;
					sslStream.WriteTimeout = timeout;
					// Client authenticate server
					sslStream.AuthenticateAsClient(host, null, System.Security.Authentication.SslProtocols.Tls | System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls12, false);
					sw = new StreamWriter(sslStream);
					sr = new StreamReader(sslStream);
				}
				else
				{
					sw = new StreamWriter(tcpClient.GetStream());
					sr = new StreamReader(tcpClient.GetStream());
				}
				// WriteLine then ends every line with CRLF, and AutoFlush puts each line on the
				// wire immediately.
				sw.NewLine = "\r\n";
				sw.AutoFlush = true;
				isConnected = true;

				localEndPoint = (IPEndPoint)tcpClient.Client.LocalEndPoint;
				remoteEndPoint = (IPEndPoint)tcpClient.Client.RemoteEndPoint;

				// Raised before the reading thread starts, so Connected handlers run before any
				// LineRead.
				OnConnect();

				if (!manualReading)
					StartReading();
			}
			catch (Exception ex)
			{
				lastException = ex;
			}
			return isConnected;
		}

		/// <summary>
		/// Accepts the server certificate only when there are no policy errors. Any name or chain
		/// error makes authentication throw, so Connect returns false with the error in
		/// LastException.
		/// </summary>
		private bool CertificateValidation(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return (sslPolicyErrors == SslPolicyErrors.None);
		}

		/// <summary>
		/// Disconnected is raised before IsConnected is cleared, so handlers still see IsConnected
		/// as true.
		/// </summary>
		public void Disconnect()
		{
			try
			{
				if (isSSL)
					sslStream.Close();
				else
					tcpClient.Close();

				sw.Close();
				sr.Close();
			}
			catch (Exception ex)
			{
				lastException = ex;
			}

			OnDisconnect();

			isConnected = false;
		}

		private void StartReading()
		{
			readingThread = new Thread(ReadThread);
			readingThread.IsBackground = true;
			readingThread.Start();
		}

		/// <summary>
		/// Runs until isConnected turns false. Any exception, including the one raised for a null
		/// line at end of stream, records LastException and ends the loop.
		/// </summary>
		private void ReadThread()
		{
			string buffer = "";
			while (isConnected)
			{
				try
				{
					buffer = sr.ReadLine();
					// ReadLine returns null once the peer has closed the connection.
					if (buffer == null)
						throw new IOException("The connection was closed by the remote host.");
					// ReadLine strips the terminator, so it is put back. For example, received
					// "220 Ready\r\n" arrives as "220 Ready", and LineRead gets "220 Ready\r\n"
					// again.
					OnReadLine(buffer + "\r\n");
				}
				catch (System.IO.IOException ex)
				{
					lastException = ex;
					buffer = null;
					isConnected = false;
				}
				catch (Exception ex)
				{
					lastException = ex;
					buffer = null;
					isConnected = false;
				}
			}
			// The loop ends only once the connection has failed or closed, plain or TLS alike.
			OnDisconnect();

		}

		/// <summary>
		/// Returns null at end of stream or when not connected. Returns an empty string after a
		/// read failure, which also clears IsConnected. The EndOfStream check blocks until data
		/// arrives or the stream ends, and a failure there counts as a read failure.
		/// </summary>
		public string ReadLine()
		{
			string str = null;
			if (!isConnected) return str;
			try { if (!sr.EndOfStream) str = sr.ReadLine(); }
			catch (System.IO.IOException ex)
			{
				lastException = ex;
				str = "";
				isConnected = false;
			}
			catch (Exception ex)
			{
				lastException = ex;
				str = "";
				isConnected = false;
			}
			return str;
		}

		/// <summary>
		/// Fills the buffer from index 0 with at most length chars. A result of 0 can mean not
		/// connected, a failure, or end of stream, so check IsConnected to tell them apart.
		/// </summary>
		public int Read(char[] buffer, int length)
		{
			if (!isConnected) return 0;

			int i = 0;
			try { i = sr.Read(buffer, 0, length); }
			catch (System.IO.IOException ex)
			{
				lastException = ex;
				i = 0;
				isConnected = false;
			}
			catch (Exception ex)
			{
				lastException = ex;
				i = 0;
				isConnected = false;
			}
			return i;
		}

		/// <summary>
		/// On failure this raises Disconnected and returns false, but it leaves IsConnected
		/// unchanged.
		/// </summary>
		public bool SendLine(string buffer)
		{
			try
			{
				sw.WriteLine(buffer);
				OnSendLine(buffer + "\r\n");
				return true;
			}
			catch (SocketException ex)
			{
				lastException = ex;
			}
			catch (Exception ex)
			{
				lastException = ex;
			}

			OnDisconnect();
			return false;
		}

		/// <summary>
		/// Wraps the existing network stream of a connected client. Exceptions propagate to the
		/// caller. Bytes already buffered by the previous reader are not carried over to the new
		/// one.
		/// </summary>
		public void EnableSecureLayer()
		{
			// Setup client ssl/tls
			sslStream = new SslStream(tcpClient.GetStream(), false, new RemoteCertificateValidationCallback(CertificateValidation));
			sslStream.ReadTimeout = timeout;
			sslStream.WriteTimeout = timeout;
			// Client authenticate server
			sslStream.AuthenticateAsClient(host, null, System.Security.Authentication.SslProtocols.Tls | System.Security.Authentication.SslProtocols.Tls11 | System.Security.Authentication.SslProtocols.Tls12, false);
			sw = new StreamWriter(sslStream);
			sr = new StreamReader(sslStream);
			sw.NewLine = "\r\n";
			sw.AutoFlush = true;
			isSSL = true;
		}

		public IPEndPoint Listen(IPAddress ip, ushort port)
		{
			IPEndPoint ipe = new IPEndPoint(ip, port);
			return Listen(ipe);
		}

		/// <summary>
		/// The backlog is 5. Passing port 0 lets the system choose a port, and the returned
		/// endpoint reports the port actually bound. On failure this returns null without setting
		/// LastException.
		/// </summary>
		public IPEndPoint Listen(IPEndPoint ipe)
		{
			try
			{
				tcpListener = new TcpListener(ipe);
				tcpListener.Start(5);
			}
			catch
			{
				return null;
			}
			return (IPEndPoint)tcpListener.LocalEndpoint;
		}

		/// <summary>
		/// Blocks until a peer connects and needs a successful Listen first. It sets up no TLS, no
		/// endpoints and no Connected event, and starts no reading thread, so data must be pulled
		/// with ReadLine or Read.
		/// </summary>
		public bool AcceptClient()
		{
			tcpClient = tcpListener.AcceptTcpClient();

			sw = new StreamWriter(tcpClient.GetStream());
			sr = new StreamReader(tcpClient.GetStream());
			sw.NewLine = "\r\n";
			sw.AutoFlush = true;
			isConnected = true;
			return true;
		}

		public void StopListening()
		{
			tcpListener.Stop();
		}

		#region Events
		public class ConnectedEventArgs : EventArgs
		{
			string host;
			int port;

			public string Host { get { return host; } set { host = value; } }
			public int Port { get { return port; } set { port = value; } }
		}

		/// <summary>
		/// Error is copied from LastException when the event is raised. This class never clears
		/// that field, so Error can hold an earlier failure, or null after a clean Disconnect.
		/// </summary>
		public class DisconnectedEventArgs : ConnectedEventArgs
		{
			Exception error;

			public Exception Error { get { return error; } set { error = value; } }
		}

		public class LineReadEventArgs : ConnectedEventArgs
		{
			string line;

			public string Line { get { return line; } set { line = value; } }
		}

		public class LineSentEventArgs : ConnectedEventArgs
		{
			string line;

			public string Line { get { return line; } set { line = value; } }
		}


		public event ConnectedEvent Connected;
		protected virtual void OnConnect()
		{
			if (Connected != null)
			{
				var e = new ConnectedEventArgs();
				e.Host = host;
				e.Port = port;
				Connected(this, e);
			}
		}

		public event DisconnectedEvent Disconnected;
		protected virtual void OnDisconnect()
		{
			if (Disconnected != null)
			{
				var e = new DisconnectedEventArgs();
				e.Host = host;
				e.Port = port;
				e.Error = lastException;
				Disconnected(this, e);
			}
		}


		/// <summary>
		/// When the reading thread is running, this event fires on that background thread, not the
		/// thread that called Connect.
		/// </summary>
		public event LineReadEvent LineRead;
		protected virtual void OnReadLine(string line)
		{
			if (LineRead != null)
			{
				var e = new LineReadEventArgs();
				e.Line = line;
				e.Host = host;
				e.Port = port;
				LineRead(this, e);
			}
		}

		public event LineSentEvent LineSent;
		protected virtual void OnSendLine(string line)
		{
			if (LineSent != null)
			{
				var e = new LineSentEventArgs();
				e.Line = line;
				e.Host = host;
				e.Port = port;
				LineSent(this, e);
			}
		}
		#endregion
	}
}
