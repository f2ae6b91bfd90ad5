// Filename: LocalMessageBoards.cs
using System;
using System.IO;

using Sage.Messaging;
using Sage.Threading;
using Sage.Diagnostics;
using Sage.ServiceHost;


namespace Sage.ServiceHost
{
	/// <summary>
	/// Builds one message board from a routing catalog folder and keeps it for as long as the
	/// remoted object lives.
	/// </summary>
	internal abstract class LocalMessageBoardBase : MarshalByRefObject
	{
		public LocalMessageBoardBase(string catalogFolder)
		{
			_catalogFolder = catalogFolder;
		}

		public override object InitializeLifetimeService()
		{
			// Have it live forever.
			return null;
		}

		protected Sage.Messaging.IMessageBoard InternalMessageBoard
		{
			get
			{
				// The board is built on first use only and is never rebuilt afterwards. A catalog
				// folder that appears later is therefore ignored until the object is recreated.
				lock (_syncRoot)
				{
					if (_messageBoard == null)
					{
						if (Directory.Exists(_catalogFolder))
						{
							_messageBoard = MessageBoardFactory.CreateMessageBoardFromCatalogFolder(_catalogFolder);
						}
						else
						{
							WarningTrace.WriteLine(this, "Could not find routing catalog '{0}', using default catalog.", _catalogFolder);
						
							_messageBoard = MessageBoardFactory.CreateMessageBoardFromDefaultCatalogFile();
						}
					}
				}
				return _messageBoard;
			}
		}

		/// <summary>
		/// Set at construction and read only when the board is first built.
		/// </summary>
		private readonly string                  _catalogFolder;
		private          Sage.Messaging.IMessageBoard _messageBoard;
		private readonly object                  _syncRoot = new object();
	}
}
