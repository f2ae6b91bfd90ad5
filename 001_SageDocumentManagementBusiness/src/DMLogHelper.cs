using System;
using System.IO;
using System.Xml;
using Sage.Xml;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// DMEventField
	/// </summary>
	public class DMEventField
	{
		/// <summary>
		/// DMEventField
		/// </summary>
		public DMEventField()
		{
			_name = String.Empty;
			_val = String.Empty;
		}

		/// <summary>
		/// DMEventField
		/// </summary>
		public DMEventField(string name, string val)
		{
			_name = name;
			_val = val;
		}

		#region Properties

		/// <summary>
		/// DMEventField
		/// </summary>
		public string Name
		{
			get { return _name; }
			set { _name = value; }
		}

		/// <summary>
		/// DMEventField
		/// </summary>
		public string Value
		{
			get { return _val; }
			set { _val = value; }
		}
				
		#endregion

		private string _name;
		private string _val;
	}

	/// <summary>
	/// DMLog
	/// </summary>
	public class DMLog
	{
		/// <summary>
		/// DMLog
		/// </summary>
		public DMLog()
		{
			LogFile = "ServerLog.xml";
		}

		/// <summary>
		/// DMLog
		/// </summary>
		public DMLog(string strLogFileName)
		{
			LogFile = strLogFileName;
		}

		#region Properties

		/// <summary>
		/// LogFile
		/// </summary>
		public string LogFile
		{
			get { return _logFile; }
			set 
			{ 
				// throw an exception if the log file name is empty
				if(Path.GetFileName(value) == String.Empty)
				{
					throw new DmBaseException("LogFile must not be empty.");
				}

				_logFile = value;
				
				// if the directory is not set, point it towards the local LogFiles folder
				if(Path.GetDirectoryName(_logFile) == String.Empty)
				{
					_logFile = ServerLocator.BuildLocalFilePath("LogFiles", _logFile);
				}
			}
		}
		#endregion
		/// <summary>
		/// LogEvent
		/// </summary>
		public void LogEvent(DMEvent dmEvent)
		{
			lock(typeof(DMLog))
			{
				// create the log file if it doesn't exist
				if(!File.Exists(LogFile)) 
				{
					XmlTextWriter xmlTextWriter = null;
					try
					{
						xmlTextWriter = new XmlTextWriter(LogFile, null);

						xmlTextWriter.WriteStartElement("DMEventLog");

						xmlTextWriter.WriteStartElement("Events");

						xmlTextWriter.WriteEndElement();

						xmlTextWriter.WriteEndElement();
						
						// Flush all data into the file
						xmlTextWriter.Flush();
					}
					catch(Exception e)
					{		
						if(xmlTextWriter != null)
						{
							xmlTextWriter.Close();
							xmlTextWriter = null;
						}
						DeleteLogFile();
						throw new DmBaseException("Could not create log file.", e);
					}
					finally
					{
						if(xmlTextWriter != null)
							xmlTextWriter.Close();
					}
				}

				// we do the try/catch separate so that we can delete the log file upon error (in above
				// catch clause), and prevent corrupted log files.
				try
				{
					string sserialized = dmEvent.Serialize();
					XmlDocument doc = new XmlDocument();
					doc.Load(LogFile);

					XmlDocumentBuilder objDOMApi = new XmlDocumentBuilder(doc);

					XmlNode parent = doc.SelectSingleNode("//DMEventLog/Events");

					if(parent != null)
					{
						objDOMApi.AddElementsFromXml(parent, sserialized);
					}

					doc.Save(LogFile);
				}
				catch
				{
					throw;
				}
			}
		}

		/// <summary>
		/// DeleteLogFile
		/// </summary>
		public void DeleteLogFile()
		{
			lock(typeof(DMLog))
			{
				if (File.Exists(LogFile))
				{
					File.Delete(LogFile);
				}
			}
		}

		#region Fields
		private string _logFile;
		#endregion
	}

	/// <summary>
	/// DMLogHelper
	/// </summary>
	public class DMLogHelper
	{
        public static void LogEvent(string eventType, string dmOperator, string tsUserName, DMIndexes idxs, ConfigurationMediatorLight configMed)
        {
            try
            {
                IndexList idxList = configMed.IndexList;
                DMEvent dmEvent = new DMEvent(eventType, dmOperator, tsUserName);
                foreach (string idxName in idxs.Keys)
                {
                    try
                    {
                        Index currentIdx = idxList[idxName];
                        DMIndexValues idxValues = (DMIndexValues)idxs[idxName];
                        foreach (object val in idxValues)
                        {
                            if (val != null)
                            {
                                // since the DMEvent field object converts all fields to strings, we must
                                // treat date format fields differently here to ensure they are not converted out of cypress time.
                                object fieldVal = val;
                                if (currentIdx.DisplayType == Index.IndexDisplayType.Date)
                                {
                                    fieldVal = CypressTypeConverter.GetFormattedDateFromCypressDate(Convert.ToDouble(val));
                                }

                                DMEventField idxField = new DMEventField(idxName, fieldVal.ToString());
                                dmEvent.Fields.Add(idxField);
                            }
                        }
                    }
                    catch (Exception indexException)
                    {
                        string strError = String.Format("Exception in DMLogHelper.LogEvent.  Could not log index {0}:\n\n\n{1}\n\n\n{2}", idxName, indexException.Message, indexException.StackTrace);
                        DmBaseException.LogError(strError);
                    }

                }
                DMLog eventLog = new DMLog();
                eventLog.LogEvent(dmEvent);
            }
            catch (Exception e)
            {
                string error = String.Format("Exception in DMLogHelper.LogEvent:\n\n\n{0}\n\n\n{1}", e.Message, e.StackTrace);
                DmBaseException.LogError(error);
            }
        }
	}
}
