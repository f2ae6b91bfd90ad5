/*
 * Answers four custom-field message ids by passing the parameter text to the FormattingService
 * held in service state and storing the result in ReturnValue. Any other id produces an error
 * response. When no formatting service is present, the call still succeeds and ReturnValue is left
 * untouched. A missing params node becomes an error response through the catch.
 */
using System;
using System.Data;
using System.Xml;
using System.Text.RegularExpressions;
using Sage.Business.CRE;

using Sage.Messaging;
using Sage.Xml;
using System.Collections.Specialized;
using System.Collections.Generic;

namespace Sage.DocumentManagement.Services
{
	/// <summary>
	/// Answers custom field description, length and list requests through the formatting service.
	/// </summary>
	public class TSCustomKeyFieldsTarget : ServiceDataTargetBase
	{
		/// <summary>
		/// Null or empty text counts as 0, so a token without a Field or Section group yields code
		/// 0. Any other non-numeric text throws and becomes an error response.
		/// </summary>
		int ParseInt(string input)
		{
			if ( input == null || input == string.Empty ) 
				return 0;

			return Int32.Parse( input );
		}

		/// <summary>
		/// Returns null for a null table; otherwise returns one string per row from the named
		/// column, in row order.
		/// </summary>
		string[] GetStringArrayForDtRows(DataTable dt, string rowName)
		{
			if (null != dt)
			{
				string[] strArray = new string[dt.Rows.Count];
				int i = 0;
				foreach (DataRow row in dt.Rows)
				{
					strArray[i++] = row[rowName].ToString();
				}
				return strArray;
			}
			return null;
		}

		protected override IMessageResponse HandleMessage(MessageTypeDescriptorReader reader, Business.ServiceState serviceState)
		{
			try
			{
				XmlNode xmlNode = ContextNodeParams;
				if (xmlNode == null)
					throw new ArgumentNullException("Params");

				FormattingService formattingService = (FormattingService)ServiceState["FormattingService"];

				if (null != formattingService)
				{
					switch (reader.MessageId)
					{
						case "TS_CustomDesc":
							ReturnValue = formattingService.ReplaceDescriptions(xmlNode.InnerText);
							break;
						case "TS_CustomLength":
							Match lenMatch = formattingService.TokenMatch(xmlNode.InnerText);
							int fieldCode = ParseInt(lenMatch.Groups["Field"].Value);
							int sectionCode = ParseInt(lenMatch.Groups["Section"].Value);
							ReturnValue = formattingService.GetCustomLength(fieldCode, sectionCode);
							break;
						case "TS_CustomList":
							Match listMatch = formattingService.TokenMatch(xmlNode.InnerText);
							int code = ParseInt(listMatch.Groups["Field"].Value);
							StringCollection sarry = new StringCollection();
							DataTable dt = formattingService.GetCustomListForFieldCode(code);
							string[] array = GetStringArrayForDtRows(dt, "description");
							if (null != array)
								sarry.AddRange(array);
							// The first description row is dropped from the choices. That same
							// first row is what TS_CustomListDefault reports as the default, so
							// the default and the list come from the same table.
							if (sarry.Count > 0)
								sarry.RemoveAt(0);
							ReturnValue = sarry;
							break;
						case "TS_CustomListDefault":
							Match defMatch = formattingService.TokenMatch(xmlNode.InnerText);
							int defCode = ParseInt(defMatch.Groups["Field"].Value);
							DataTable ddt = formattingService.GetCustomListForFieldCode(defCode);
							if ( null!=ddt && ddt.Rows.Count>0 )
								ReturnValue = ddt.Rows[0]["Description"].ToString();
							break;
						default:
							throw new NotSupportedException(String.Format("TSCustomKeyFieldsTarget does not recognize message id {0}", reader.MessageId));
					}
				}

				return new SuccessResponse();
			}
			catch (Exception exc)
			{
				return new ErrorResponse(exc);
			}
		}
	}
}
