/*
 * Keeps a queue of XML messages as files in the folder named by ClientLocator.MessageQueuePath.
 * AddMessage writes each message to a new file. GetQueue loads the folder once into a SortedList
 * keyed by each file's last write time in ticks, and deletes files older than the expiration
 * period instead of loading them. GetMessage, SetMessage and RemoveMessage work by key on that
 * loaded list, so GetQueue or Refresh must run before them. Flush empties the folder and the list.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using Microsoft.Win32;
using Sage.Diagnostics;

namespace Sage.DocumentManagement.Common
{
	public class TSMessageQueueManager
	{
		//member vars
		private string _msgQPath;
		private SortedList _msgQ;

		//constructors
		public TSMessageQueueManager()
		{
			// The file name is appended straight to this path, so the path must end with a
			// directory separator for new files to land inside the folder.
			this._msgQPath = ClientLocator.MessageQueuePath;	
		}

		//methods
		public void AddMessage(string msg)
		{		
			ArgumentValidator.ValidateNonEmptyString(msg, 
				"msg", "TSMessageQueueManager::AddMessage");

			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.LoadXml(msg);
			}
			catch(Exception ex)
			{
				// A message that does not parse is only logged, and the method goes on to the save
				// below.
				DmBaseException.LogWarning(string.Format("Could not load message XML:  {0}.", ex.Message));
			}

			string fileDest = "";
			try
			{
				string nextFile;
				do
				{
					// Path.GetTempFileName creates an empty file with a unique name in the temp
					// folder. It is deleted at once and only its base name is reused, and the loop
					// draws again while the queue folder already holds that name.
					string tempFile = Path.GetTempFileName();
					File.Delete(tempFile);
					nextFile = Path.GetFileNameWithoutExtension(tempFile);
					fileDest = string.Format("{0}{1}.xml", this._msgQPath, nextFile);
				}
				while (File.Exists(fileDest));

				// Any failure here is logged rather than thrown, so a caller is not told that the
				// message was not queued.
				xmlDoc.Save(fileDest);
			}
			catch(Exception ex)
			{
				DmBaseException.LogWarning(string.Format("Could not add file {0} to message queue:  {1}.", fileDest, ex.Message));
			}
		}

		public void RemoveMessage(object key)
		{
			ArgumentValidator.ValidateNonNullReference(key, 
				"key", "TSMessageQueueManager::RemoveMessage");

			if(this._msgQ != null)
			{
				MessageQueueItem msgItem = this._msgQ[key] as MessageQueueItem;
				// An unknown key, an unloaded list or a missing file leaves everything as it is.
				// The entry is removed from the list only after its file is deleted.
				if((msgItem != null) && (msgItem.FullFilePath.Length != 0))
				{
					String fileToDelete = msgItem.FullFilePath;
					if(File.Exists(fileToDelete))
					{
						lock(this)
						{
							try
							{
								File.Delete(fileToDelete);

								this._msgQ.Remove(key);
							}
							catch(Exception ex)
							{
								string errMsg = 
									string.Format(
									"Caught exception in TSMessageQueueManager::RemoveMessage on {0}:  {1}.", 
									fileToDelete, ex.Message);
								DmBaseException.LogError(errMsg);
							}
						} //end lock(this)
					}
				}
			}
		}

		public string GetMessage(object key)
		{
			ArgumentValidator.ValidateNonNullReference(key, 
				"key", "TSMessageQueueManager.GetMessage");

			MessageQueueItem msgItem = _msgQ[key] as MessageQueueItem;
			if(msgItem == null)
			{
				// An unknown key throws here.
				throw new DmBaseException(
					string.Format("Message not found for key:  {0}.", key.ToString()));
			}

			return msgItem.MsgXml;
		}

		public void SetMessage(object key, string newMsgXml)
		{
			ArgumentValidator.ValidateNonNullReference(key, 
				"key", "TSMessageQueueManager.SetMessage");

			MessageQueueItem msgItem = _msgQ[key] as MessageQueueItem;
			if(msgItem == null)
			{
				throw new DmBaseException(
					string.Format("Message not found for key:  {0}.", key.ToString()));
			}

			// Only the item in memory changes; the queue file on disk keeps its old text.
			msgItem.MsgXml = newMsgXml;
		}

		public SortedList GetQueue()
		{
			if(this._msgQ == null)
			{
				try
				{
					// Loads only on the first call, and later calls return the same list until
					// Refresh. An XmlException leaves the list partly filled.
					this.LoadQueue();
				}
				catch (XmlException ex)
				{
					string errMsg = string.Format(
						"Caught exception in TSMessageQueueManager::GetQueue:  {0}.", 
						ex.Message);
					DmBaseException.LogError(errMsg);
				}
			}

			return this._msgQ;
		}

		public void Flush()
		{
			lock(this)
			{
				try
				{
					string [] arrStrFiles = Directory.GetFiles(this._msgQPath);
					foreach(string strFile in arrStrFiles)
					{
						// Deletes every file in the folder, not only .xml files. Only XmlException
						// is caught, so file system errors reach the caller.
						File.Delete(strFile);
					}
					if(this._msgQ != null)
					{
						this._msgQ.Clear();
					}
				}
				catch (XmlException ex)
				{
					string errMsg = string.Format(
						"Caught exception in TSMessageQueueManager::Flush:  {0}.", 
						ex.Message);
					DmBaseException.LogError(errMsg);
				}
			}
		}

		public void Refresh()
		{
			this._msgQ = null;
			try
			{
				this.LoadQueue();
			}
			catch (XmlException ex)
			{
				string errMsg = string.Format(
					"Caught exception in TSMessageQueueManager::Refresh:  {0}.", 
					ex.Message);
				DmBaseException.LogError(errMsg);
			}
		}

		//static methods

		/// <summary>
		/// Gets the expiration date for the message queue items from the registry,
		/// if it is not there, return 30.
		/// </summary>
		public static TimeSpan GetMsgQExpiration()
		{
			//default value
			int defaultExpirationDays = 30;
			
			try
			{
				using (RegistryKey key = 
					Registry.LocalMachine.OpenSubKey("Software\\Solvinor\\"+
					"Document Management\\", false))
				{
					if (key != null)
					{
						object obj = key.GetValue("MsgQExpirationDays");
						if (obj != null)
						{
							// For example, a registry value of 7 gives a TimeSpan of 7 days. A
							// missing key or value keeps 30, and a read or conversion failure is
							// logged and also keeps 30.
							defaultExpirationDays = Convert.ToInt32(obj);
						}
					}
				}	
			}
			catch(Exception ex)
			{
				string msg = string.Format("Could not get MsgQExpirationDays "+
					"from registry:  {0}.", ex.Message);
				DmBaseException.LogWarning(msg);
			}
			return new TimeSpan(defaultExpirationDays, 0, 0, 0);
		}

		//private methods
		private string GetMessageXmlFromFile(string fullPathToQFile)
		{
			try
			{
				XmlDocument xmlDoc = new XmlDocument();
				xmlDoc.Load(fullPathToQFile);
			
				return xmlDoc.OuterXml;
			}
			catch (XmlException ex)
			{
				string errMsg = string.Format(
					"Caught exception in TSMessageQueueManager::GetMessageXmlFromFile on {0}:  {1}", 
					fullPathToQFile, ex.Message);
				DmBaseException.LogError(errMsg);
				// An unreadable file still enters the queue, with empty message text.
				return "";
			}
		}

		private void LoadQueue()
		{
			this._msgQ = new SortedList();

			//load all files in the queue directory
			string [] arrFiles = Directory.GetFiles(this._msgQPath);
			foreach(string fullFileName in arrFiles)
			{
				DateTime creationTime = File.GetLastWriteTime(fullFileName);
				TimeSpan dtDif = new TimeSpan(DateTime.Now.Ticks - creationTime.Ticks);
				// The expiration is read from the registry again for each file.
				TimeSpan ttlNow = GetMsgQExpiration();
				// With the default of 30 days, a file last written 31 days ago is deleted and
				// never loaded.
				if(dtDif > ttlNow)
				{
					//lock this because delete file and creation could
					//happen all at once
					lock(this)
					{
						File.Delete(fullFileName);
					}
				}
				else
				{
					//load the queue
					string msgXml = this.GetMessageXmlFromFile(fullFileName);
					long key = creationTime.Ticks;
					// Files with equal write times get distinct keys. For example, two files at
					// tick T get keys T and T+1, and both keep their order by time.
					while ( this._msgQ.Contains(key) == true)
					{ 
						key = key + 1;
					}
					this._msgQ.Add(key, new MessageQueueItem(fullFileName, msgXml));
				}//end else
			} //end foreach(string fullFileName in arrFiles)
		} //end LoadQueue()
	} //end public class TSMessageQueueManager
}
