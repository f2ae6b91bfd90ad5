using Sage.Messaging;
using Sage.DocumentManagement.Common;

namespace Sage.DocumentManagement.Business
{
	/// <summary>
	/// DMMessageQueueTarget class to handle SRTransferAvailable messages
	/// </summary>
	public class DMMessageQueueTarget : IMessageTargetWithReturn
	{
		// Interface methods
		public string ReceiveMessage(string xmlTypeDescriptor, object argument)
		{
			Sage.Diagnostics.VerboseTrace.WriteLine(null, "In DMMessageQueueTarget::ReceiveMessage, message = {0}.", xmlTypeDescriptor);

			string returnMsg = null;
			try
			{
				if (DocumentManagement.Common.RemoteAvailabilityHelper.AreServicesAvailable())
				{
					SendQueuedMessages();
				}

				returnMsg = new SuccessResponse().Xml;
			}
			catch (System.Exception e)
			{
				returnMsg = new ErrorResponse(e).Xml;
			}
			return returnMsg;
		}

		private void SendQueuedMessages()
		{
			// 1. Get the messages that have been queued. 
			TSMessageQueueManager queueMgr = new TSMessageQueueManager();
			System.Collections.SortedList sortedMsgQ = queueMgr.GetQueue();	// List of all queued messages, 
			
			// 2. If there are any ADSK/TSMP msgs that were queued up while SR was being installed, 
			// we want to minimize the processing we do in this service method (e.g. may be called when uninstalling -- 
			// don't want to use too much time).  
			// So we will normalize multiple ADSK/TSMP msgs related to same invoice, and replace them with just
			// the one message that has cumulative ADSK/TSMP info.
			// e.g. 
			//   If install happens while one invoice is open, and two invoices are created...we would queue up a total
			//   of three SaveInvoiceEventResult messages.  We only want to send one l, containing the info for the
			//   invoice that is open to Services. 
			this.NormalizeMessageQ(queueMgr, sortedMsgQ);

			// 3. Get all the messages in the queue and add them to an xml document (and a list of those associated
			// with DataManager)
			System.Collections.Hashtable msgQItems = new System.Collections.Hashtable();	// Hashtable to map msgQItem keyname to 
															//  Boolean indicating the message is associated with DM
			string xmlListToSend = this.GetMessageQItemsAsXml(queueMgr, sortedMsgQ, msgQItems);

			// 4. Determine the ones associated with SR.
			this.GetInvoicesAssociatedWithDMAndUpdateList(msgQItems, xmlListToSend);
				
			// 5. For the ones related to SR, attempt to send them...if we can, remove from the queue.
			this.ProcessMessages(msgQItems, queueMgr);

		}

		private void NormalizeMessageQ(TSMessageQueueManager msgQMgr, System.Collections.SortedList msgQ)
		{
			// 1. Determine the normalized versions of the msgs
			// (The key to the normalizedMsgQ is the same as the key in the msgQ...so we can easily update the Q
			//  instead of having to remove everything and add back in the normalized msgs.)
			System.Collections.Hashtable normalizedMsgQ = this.GetNormalizedMessageQ(msgQMgr, msgQ);
			this.UpdateRealQBasedOnNormalizedQ(msgQMgr, msgQ, normalizedMsgQ);

		}

		private System.Collections.Hashtable GetNormalizedMessageQ(TSMessageQueueManager msgQMgr, System.Collections.SortedList msgQ)
		{
			System.Collections.Hashtable normalizedMsgQ = new System.Collections.Hashtable();

			foreach (System.Collections.DictionaryEntry dictionaryEntry in msgQ)
			{
				string msgQItem = msgQMgr.GetMessage(dictionaryEntry.Key);

				MessageTypeDescriptorReader readerQdMsg = new MessageTypeDescriptorReader(msgQItem);
				string queuedReason = readerQdMsg["QueuedReason"];
				if (queuedReason != null && queuedReason == "ServicesNA")
				{
					//  Only normalize ADSK/TSMP msgs they will always have Vendor and Invoice "".
					string readerVendor = (readerQdMsg["Vendor"] != null) ? readerQdMsg["Vendor"] : "";
					string readerInvoice = (readerQdMsg["Invoice"] != null) ? readerQdMsg["Invoice"] : "";
					string readerOldVendor = (readerQdMsg["OldVendor"] != null) ? readerQdMsg["OldVendor"] : "";
					string readerOldInvoice = (readerQdMsg["OldInvoice"] != null) ? readerQdMsg["OldInvoice"] : "";

					// Look for a queue item we already added - if found, merge instead of
					// adding a new item.
					string normalizedKeyMatch = "";
					string mergedMsgItem = null;
					foreach (object normalizedKey in normalizedMsgQ.Keys)
					{
						string normalizedMsgItem = normalizedMsgQ[normalizedKey] as string;
						if (normalizedMsgItem != null)
						{
							MessageTypeDescriptorReader normalizedReader = 
								new MessageTypeDescriptorReader(normalizedMsgItem);

							string normalizedVendor = (normalizedReader["Vendor"] != null) 
								? normalizedReader["Vendor"] : "";
							string normalizedInvoice = (normalizedReader["Invoice"] != null) 
								? normalizedReader["Invoice"] : "";
							string normalizedOldVendor = (normalizedReader["OldVendor"] != null) 
								? normalizedReader["OldVendor"] : "";
							string normalizedOldInvoice = (normalizedReader["OldInvoice"] != null) 
								? normalizedReader["OldInvoice"] : "";
							string normalizedEventType = (normalizedReader["EventType"] != null) 
								? normalizedReader["EventType"] : "";

							if (readerOldVendor == normalizedVendor &&
								readerOldInvoice == normalizedInvoice ||
								readerVendor == normalizedVendor &&
								readerInvoice == normalizedInvoice)
							{
								if (normalizedEventType == "ManualDelete" ||
									normalizedEventType == "MovedToHistory")
								{
									// Delete logically supersedes all other events.
									// If the item was already deleted, any event is meaningless,
									// except an approval event that may be trying to move the 
									// invoice to the deleted state. Since the invoice is already
									// in the deleted state, either merge or throw it away.
									mergedMsgItem = normalizedMsgItem;
								}
								else
								{
									// Merge message into normalized item
									MessageTypeDescriptor typeDescriptorForMerge = new MessageTypeDescriptor();
									typeDescriptorForMerge.Xml = readerQdMsg.Xml;
									typeDescriptorForMerge["Vendor"] = readerVendor;
									typeDescriptorForMerge["Invoice"] = readerInvoice;
									if (normalizedOldVendor != "")
									{
										typeDescriptorForMerge["OldVendor"] = normalizedOldVendor;
									}
									if (normalizedOldInvoice != "")
									{
										typeDescriptorForMerge["OldInvoice"] = normalizedOldInvoice;
									}
									mergedMsgItem = typeDescriptorForMerge.Xml;
								}
								normalizedKeyMatch = normalizedKey.ToString();		// We have a winner.
								break;		// Out of the foreach em loop
							}
						}
					}

					if (normalizedKeyMatch != "")
					{
						// Update normalized item - it could be the same one it was before, or it could be 
						// a changed one (different vendor/invoice).
						if (normalizedKeyMatch != dictionaryEntry.Key.ToString())
						{
							// Remove the one found
							normalizedMsgQ.Remove(normalizedKeyMatch);

							// Add the found item with the current queue key.
							normalizedMsgQ[dictionaryEntry.Key.ToString()] = mergedMsgItem;
						}
					}
					else
					{
						// Add a different item
						normalizedMsgQ[dictionaryEntry.Key.ToString()] = readerQdMsg.Xml;
					}
				}
			}
			return normalizedMsgQ;
		}

		private void UpdateRealQBasedOnNormalizedQ(TSMessageQueueManager msgQMgr, System.Collections.SortedList msgQ, System.Collections.Hashtable msgQNormalized)
		{
			System.Collections.ArrayList removeList = new System.Collections.ArrayList();

			foreach (System.Collections.DictionaryEntry dictionaryEntry in msgQ)
			{
				if (msgQNormalized.ContainsKey(dictionaryEntry.Key.ToString()))
				{
					// Update the msg in the queue with the normalized version of it.
					string normalizedMsg = (string)(msgQNormalized[dictionaryEntry.Key.ToString()]);
					// Don't need to do a SAMonitor lock for setting message -- the SetMessage takes care of that.
					msgQMgr.SetMessage(dictionaryEntry.Key, normalizedMsg);
				}
				else
				{
					// Remove the msg from the queue.   
					// Don't need to do a SAMonitor lock for removing message -- the RemoveMessage takes care of that.
					removeList.Add(dictionaryEntry.Key);
				}
			}

			// Remove ones that need to be removed
			foreach (object removeKey in removeList)
			{
				msgQMgr.RemoveMessage(removeKey);
			}
		}

		private string GetMessageQItemsAsXml(TSMessageQueueManager msgQMgr, System.Collections.SortedList msgQ, System.Collections.Hashtable msgQItems)
		{
			// Create an xml document with all of the msgs in the q.
			System.Xml.XmlDocument docMsgQItems = new System.Xml.XmlDocument();
			Sage.Xml.XmlDocumentBuilder builderMsgQItems = new Sage.Xml.XmlDocumentBuilder(docMsgQItems);
			System.Xml.XmlNode nodeMsgQItems = builderMsgQItems.CreateElement(null, "MsgQItems");

			foreach (System.Collections.DictionaryEntry dictionaryEntry in msgQ)
			{
				msgQItems[dictionaryEntry.Key.ToString()] = false;	// Default the associatesWithSR to false

				string msgQItemAsXml = msgQMgr.GetMessage(dictionaryEntry.Key);
				MessageTypeDescriptorReader readerQdMsg = new MessageTypeDescriptorReader(msgQItemAsXml);
				string queuedReason = readerQdMsg["QueuedReason"];
				if (queuedReason != null && queuedReason == "ServicesNA")
				{
					//  We only want to send ADSK/TSMP msgs
					this.AddQItemToXml(readerQdMsg, builderMsgQItems, nodeMsgQItems, dictionaryEntry.Key.ToString());
				}
			}
			return builderMsgQItems.Document.OuterXml;
		}

		private void GetInvoicesAssociatedWithDMAndUpdateList(System.Collections.Hashtable msgQItems, string xmlListToSend)
		{
			if (msgQItems.Count > 0)
			{
				string strInvoicesAssocWithDM = DVAMessageHelper.GetInvoicesAssociatedWithDM(xmlListToSend);

				MessageResponseCollection msgRespColl = new MessageResponseCollection(strInvoicesAssocWithDM);
				msgRespColl.ThrowExceptionIfErrorExists();
				
				ISuccessResponse succInvoicesAssocWithDM = msgRespColl.Successes.Find("InvoicesAssocWithDMResults");
				// Even if it's not a success, there is no exception handling for it...so don't throw the runtime exception
				if (succInvoicesAssocWithDM != null && succInvoicesAssocWithDM.ReturnParams != null)
				{
					foreach (IReturnParam returnParam in succInvoicesAssocWithDM.ReturnParams)
					{
						// The value will be the key
						msgQItems[returnParam.Value] = true;
					}
				}
			}

		}

		private void ProcessMessages(System.Collections.Hashtable msgQItems, TSMessageQueueManager msgQMgr)
		{
			IMessageChannel serviceHostMessageBoard = null;

			if (msgQItems.Count > 0)
			{
				// Unless there aren't any true valued msgs.
				serviceHostMessageBoard = ClientLocator.CreateServiceHostMessageBoard();
				if (serviceHostMessageBoard == null)
				{
					DmBaseException.LogError("Could not create ServiceHost MessageBoard.");
					return;
				}
			}

			foreach (object key in msgQItems.Keys)
			{
				long msgQItemMsgKeyName = System.Convert.ToInt64(key);
				bool bAssocWithDM = System.Convert.ToBoolean(msgQItems[key]);
				if (bAssocWithDM)
				{
					string msgQItemAsXml = msgQMgr.GetMessage(msgQItemMsgKeyName);
					MessageTypeDescriptorReader readerQdMsg = new MessageTypeDescriptorReader(msgQItemAsXml);
		
					// Get the message to send.
					string optionID = (readerQdMsg["OptionID"] == null) ? "" : readerQdMsg["OptionID"];
					
					// OptionID in the mtd might be null, but OptionIDBase64 could have the chars.
					if (optionID == "")
					{
						string optionIDBase64 = (readerQdMsg["OptionIDBase64"] == null) ? "" : readerQdMsg["OptionIDBase64"];
						if (optionIDBase64 != "")
						{
							optionID = DMMessageHelper.GetUnicodeFromBase64(optionIDBase64);
						}
					}

					string msgRet = serviceHostMessageBoard.SendMessage(msgQItemAsXml, optionID);
					MessageResponseCollection msgRespColl = new MessageResponseCollection(msgRet);
					if (msgRespColl.ErrorCount == 0)
					{
						// Remove this msg from the msgQ
						msgQMgr.RemoveMessage(msgQItemMsgKeyName);
					}
				}
				else
				{	// Since we got responses for eveything, anything that wasn't an aswer should be removed.
					msgQMgr.RemoveMessage(msgQItemMsgKeyName);
				}
			}
		}
		
		private void AddQItemToXml(MessageTypeDescriptorReader readerQdMsg, Sage.Xml.XmlDocumentBuilder docBuilder, System.Xml.XmlNode root, string msgQItemKey)
		{
			string checkVendor = (readerQdMsg["Vendor"] != null) ? readerQdMsg["Vendor"] : "";
			string checkInvoice = (readerQdMsg["Invoice"] != null) ? readerQdMsg["Invoice"] : "";
			string checkOldVendor = (readerQdMsg["OldVendor"] != null) ? readerQdMsg["OldVendor"] : "";
			string checkOldInvoice = (readerQdMsg["OldInvoice"] != null) ? readerQdMsg["OldInvoice"] : "";
			// The Data Folder ID could be embedded...contain \r\n.
			string checkDataFolderID = (readerQdMsg["DataFolderID"] != null) 
				? Sage.Diagnostics.XmlStringEscape.UnEscape(readerQdMsg["DataFolderID"]) : "";


			System.Xml.XmlNode newNode = docBuilder.CreateElement(root, "MsgQItem");
			
			docBuilder.AddAttribute(newNode, "MsgQItemName", msgQItemKey);
			docBuilder.AddAttribute(newNode, "Vendor", checkVendor);
			docBuilder.AddAttribute(newNode, "Invoice", checkInvoice);
			docBuilder.AddAttribute(newNode, "OldVendor", checkOldVendor);
			docBuilder.AddAttribute(newNode, "OldInvoice", checkOldInvoice);
			docBuilder.AddAttribute(newNode, "DataFolderID", checkDataFolderID);

		}
	}
}
