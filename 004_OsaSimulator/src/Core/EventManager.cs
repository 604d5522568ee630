/*
 * Tracks which web-service URLs want which event types, either globally or per job, and pushes
 * events to them. Subscribe and Desubscribe fill two Hashtables under a lock on this instance: one
 * maps an event type to a URL list for global listeners, and the other maps a job uid to a table
 * of the same shape. SendEvent picks the tables that apply, and _sendEvent builds the payload with
 * device and user information. _thread_send then delivers it on a thread-pool thread to a copy of
 * the URL list, so delivery runs outside the lock and does not see later subscription changes.
 */
using System;
using System.Diagnostics;
using System.Web.Services.Protocols;
using System.Net;
using System.Windows.Forms;
using OSARemotableTypes;
using OsaSimulator.UI;
using OsaSimulator.Events;
using OsaSimulator.Utility;
using OsaSimulator.AppWS;
using OsaSimulator.Debug;
using System.Collections;
using System.Threading;
using System.Globalization;
using System.Security;
using System.Runtime.InteropServices;
using System.Xml;

namespace OsaSimulator.Core
{
	public class EventManager
	{
		/// <summary>
		/// Global subscriptions, mapping each event type to an ArrayList of URL strings.
		/// </summary>
		private Hashtable _eaSubs = new Hashtable();
		/// <summary>
		/// Per-job subscriptions, mapping a job uid string to a Hashtable shaped like _eaSubs.
		/// </summary>
		private Hashtable _jobSubs = new Hashtable();

		public EventManager()
		{
		}

		/// <summary>
		/// A null job, or a job without a uid, is treated as a global subscription. Otherwise the
		/// job's table is created on first use and then filled the same way as the global one, all
		/// under the instance lock.
		/// </summary>
		public void Subscribe(E_EVENT_ID_TYPE type, OSA_JOB_ID_TYPE jobId, string url)
		{
			if (jobId == null || jobId.uid == null)
			{
				Subscribe(type, url);
				return;
			}

	    	lock (this)
			{
				Hashtable tab = (Hashtable)_jobSubs[jobId.uid];
				if (tab == null)
				{
					tab = new Hashtable();
					_jobSubs[jobId.uid] = tab;
				}
				_subscribe(type, url, tab);
			}
		}

		public void Subscribe(E_EVENT_ID_TYPE type, string url)
		{
			lock (this)
			{
				_subscribe(type, url, _eaSubs);
			}
		}

		/// <summary>
		/// The caller must hold the lock. The type's list is created before the duplicate check, so
		/// a rejected duplicate still leaves the list in the table.
		/// </summary>
		private static void _subscribe(E_EVENT_ID_TYPE type, string url, Hashtable tab)
		{
			ArrayList list = (ArrayList)tab[type];
			if (list == null)
			{
				list = new ArrayList();
				tab[type] = list;
			}

            if ( !list.Contains( url ) )
			    list.Add(url);
            else
            {
                // Subscribing the same URL twice to the same type in the same table is rejected as
                // a client fault. The same URL may still be registered for another type or another
                // job.
                throw new OsaException( Resource.ResourceManager.FormatMessage( "MULTIPLESUBSCRIBENOTSUPPORTED", "" ), SoapException.ClientFaultCode, "" );
            }
        }

		public void Desubscribe(E_EVENT_ID_TYPE type, OSA_JOB_ID_TYPE jobId, string url)
		{
			// A missing job or missing uid falls back to the global table, matching Subscribe.
			if (jobId == null || jobId.uid == null)
			{
				Desubscribe(type, url);
				return;
			}

			lock (this)
			{
				Hashtable tab = (Hashtable)_jobSubs[jobId.uid];
				// Unlike the global path, removing from a job that has no subscription table is an
				// error rather than a no-op.
				if (tab == null)
				{
					string message = Resource.ResourceManager.FormatMessage("INVALIDRES", "");
					throw new OsaException(message, SoapException.ClientFaultCode,
						Resource.ResourceManager.FormatMessage("RESNOTFOUND", ""));
				}
				_desubscribe(type, url, tab);
				if (tab.Count == 0)
				{
					_jobSubs.Remove(jobId.uid);
				}
			}
		}

		/// <summary>
		/// Drops every subscription for the job in one step, whatever the event type. A job uid
		/// with no table is ignored.
		/// </summary>
		public void Desubscribe(Job job)
		{
			if (job == null)
			{
				throw new ArgumentNullException("job", Resource.ResourceManager["INVARGS"]);
			}

			lock (this)
			{
                // Remove subscription made by events.
                if( _jobSubs.Contains( job.JobId.uid ) )
                {
                    _jobSubs.Remove( job.JobId.uid );
                }
			}
		}

		public void Desubscribe(E_EVENT_ID_TYPE type, string url)
		{
			lock (this)
			{
				_desubscribe(type, url, _eaSubs);
			}
		}

		/// <summary>
		/// The caller must hold the lock. An unknown type or a URL not in the list is silently
		/// ignored, and an emptied list stays in the table.
		/// </summary>
		private static void _desubscribe(E_EVENT_ID_TYPE type, string url, Hashtable tab)
		{
			ArrayList list = (ArrayList)tab[type];
			if (list == null)
			{
				return;
			}

			list.Remove(url);
		}

		public void SendEvent(Event e)
		{
			if (e == null)
			{
				throw new ArgumentNullException("e", Resource.ResourceManager["INVARGS"]);
			}

			lock (this)
			{
                // A job-bound event whose job has subscribers goes first to that job's listeners
                // and then, with one exception, to the global listeners.
                if( e.JobId != null && _jobSubs.Contains( e.JobId.uid ) )
				{
					_sendEvent(e, (Hashtable)_jobSubs[e.JobId.uid], false);
                    E_JOB_STATUS_TYPE jobResult = E_JOB_STATUS_TYPE.READY;
                    if( e.Details is DETAILS_ON_JOB_COMPLETED_TYPE )
                    {
                        jobResult = ( (JOB_RESULTS_BASE_TYPE)( ( DETAILS_ON_JOB_COMPLETED_TYPE ) e.Details ).JobResults ).jobstatus.status;
                    }
                    // The exception is a job-completed event whose results report CANCELED, which
                    // reaches only the job's own subscribers. Any other event, or a completion
                    // with another status, also goes to the global table.
                    if( !( e.Details is DETAILS_ON_JOB_COMPLETED_TYPE ) || E_JOB_STATUS_TYPE.CANCELED != jobResult )
                    {
					    _sendEvent( e, _eaSubs, true );
                    }
				}
				else
				{
					// An event with no job, or whose job has no table, fans out to every job table
					// that lists this type. Uids that the job manager no longer returns are
					// skipped.
					foreach (string jobId in _jobSubs.Keys)
					{
						Hashtable tab = (Hashtable)_jobSubs[jobId];
						if (tab.Contains(e.Type) && Device.JobManager[jobId] != null)
						{
							_sendEvent(e, tab, false);
						}
					}
                    // Global delivery depends on the model checks. The first four always send. The
                    // 4.0 check sends only when offline support is off or the menu's online item
                    // is disabled. Any other model sends nothing globally.
                    if (Device.OSA20Model() || Device.OSA30Model() || Device.OSA32Model() || Device.OSA35Model())
                    {
                        _sendEvent(e, _eaSubs, true);
                    }
                    else if (Device.OSA40Model())
                    {
                        if (!Device.UserConfig.EAOfflineSupport || !Device.ControlPanel.MenuOnlineItem.Enabled)
                        _sendEvent(e, _eaSubs, true);
                    }
				}
			}
		}

		private void _sendEvent(Event e, Hashtable tab, bool globalEvent)
		{
			// Nothing is built or queued unless the table holds a list for this event type.
			if (tab.Contains(e.Type))
			{
				EVENT_DATA_TYPE data = new EVENT_DATA_TYPE();
				data.details = e.Details;
				data.deviceinfo = Device.GetDeviceInfo();
				data.userinfo = new CREDENTIALS_TYPE();
				OPAQUE_DATA_TYPE opaque_Data_Type;
				OPAQUE_DATA_TYPE opaque_Data_Type1;
				OPAQUE_DATA_TYPE opaque_Data_Type2;

				// The account id comes from the UI session or, for a native job, from the control
				// panel. Without an enabled EA session and a UI session it is "unknown". With them
				// but no usable id it is "invalid".
				if(Device.EaSession.Enabled && Device.UiSession != null)
				                                                                                                                                                      {
					// jobs submitted from the device may not have an account ID if no accounting on the device
					// and ea may not be logged in. Required for trust/authenticated print transaction.
					if ((Device.UiSession.AccountId != null) ||
						(Device.ControlPanel.GetNativeJobAccId != null && Device.ControlPanel.isJobNativeJob == true))
					{
						if (Device.ControlPanel.isJobNativeJob == true)
							data.userinfo.accountid = Device.ControlPanel.GetNativeJobAccId;
						else
							data.userinfo.accountid = Device.UiSession.AccountId;

						// Metadata is attached only for global events. Job-started events get the
						// credential and job-log items, and job-completed events also get the
						// job-result items.
						if (Device.OSA40Model() && Device.ControlPanel.isJobNativeJob)
						{
							if (Device.EaSession.UserCredentials != null || Device.ControlPanel.GetNativeJobAccId != null )
							{
								if (e.Details is DETAILS_ON_JOB_STARTED_TYPE)
								{
									if (globalEvent)
									{
										opaque_Data_Type = AddMetadataItemsToUserInfo(Device.EaSession.UserCredentials, false);
										data.userinfo.metadata = opaque_Data_Type;
									}
								}
								if (Device.EaSession.UserCredentials != null || Device.ControlPanel.GetNativeJobAccId != null )
								{
									if (e.Details is DETAILS_ON_JOB_COMPLETED_TYPE)
									{
										if (globalEvent)
										{
											opaque_Data_Type1 = AddMetadataItemsToUserInfo(Device.EaSession.UserCredentials, true);
											data.userinfo.metadata = opaque_Data_Type1;
										}
									}

								}
							}
						}
						// For device names other than the four listed, a completed global event's
						// metadata is rebuilt without job-result items. This replaces any metadata
						// set just above.
						if (Device.SimulatorConfig.DeviceName != "AR2 Series" && Device.SimulatorConfig.DeviceName != "MX Series" &&
							Device.SimulatorConfig.DeviceName != "MX-2 Series" && Device.SimulatorConfig.DeviceName != "MX-M Series" )
						{
							if (Device.EaSession.UserCredentials != null)
							{
								if (e.Details is DETAILS_ON_JOB_COMPLETED_TYPE)
								{
									if (globalEvent)
									{
										//Add Job Log Metadata
										opaque_Data_Type2 = AddMetadataItemsToUserInfo(Device.EaSession.UserCredentials, false);
										data.userinfo.metadata = opaque_Data_Type2;
									}
								}
							}
						}
					}
					else
					{
						data.userinfo.accountid="invalid";
					}
				}
				else
				{
					data.userinfo.accountid = "unknown";
				}

				ArrayList urlList = (ArrayList)tab[e.Type];
				// The URL list is cloned so the worker iterates its own copy. Later Subscribe or
				// Desubscribe calls change the shared list, not this one. Pair carries the payload
				// as A and the list as B.
				ThreadPool.QueueUserWorkItem(new WaitCallback(_thread_send), new Pair(data, urlList.Clone()));
				// Each queued send is followed by a 5 ms pause on the calling thread, which still
				// holds the instance lock.
				Thread.Sleep(5);
			}
		}

		/// <summary>
		/// Builds an eleven-slot metadata array in fixed positions. Slots 0-2 come from the
		/// credential metadata (login name, display name, class code), 3-5 from printer job-log
		/// items, and 6-10 from property job-log items when jobResultEnhancementrequired is true. A
		/// slot whose source item is absent stays null.
		/// </summary>
		private OPAQUE_DATA_TYPE AddMetadataItemsToUserInfo(CREDENTIALS_TYPE credType, bool jobResultEnhancementrequired)
		{
			OPAQUE_DATA_TYPE metaData = new OPAQUE_DATA_TYPE();
			metaData.Any = new XmlElement[11];

			if (Device.ControlPanel.EALoginSuccess == true)
			{
				// This information is available through MENU command login, so is not available for Non-authenticated
				// jobs or Device logout
				// Assigning login defined tags only once
				for (int i = 0; i < credType.metadata.Any.Length; i++)
				{
					//Create an Element
					XmlElement elem = new XmlDocument().CreateElement("property", "urn:schemas-sc-jp:mfp:osa-1-1"); ;

					//create an xml attribute
					XmlAttribute attr = elem.OwnerDocument.CreateAttribute("sys-name");

					// Each credential element is matched by its sys-name attribute, and its inner
					// XML is copied into a fresh property element in the same namespace. If two
					// elements share a sys-name, the later one takes the slot.
					XmlAttribute attrTemp = credType.metadata.Any[i].GetAttributeNode("sys-name");
					attr.Value = attrTemp.Value; //assign value to attribute

					if (attrTemp.Value.CompareTo("login-name") == 0)
					{
						metaData.Any[0] = elem;
						metaData.Any[0].InnerXml = credType.metadata.Any[i].InnerXml;
						metaData.Any[0].Attributes.Append(attr);
					}
					else if (attrTemp.Value.CompareTo("display-name") == 0)
					{
						metaData.Any[1] = elem;
						metaData.Any[1].InnerXml = credType.metadata.Any[i].InnerXml;
						metaData.Any[1].Attributes.Append(attr);
					}
					else if (attrTemp.Value.CompareTo("class-code") == 0 && Device.UserConfig.ChargeCodeSupport)
                    {
                        // The class code is copied only with charge-code support and not for a
                        // native print job. Its sys-name attribute is added only when the copied
                        // content is non-empty.
                        if (!(NativeJobSimulator.GetJobType == "PRINT" && Device.ControlPanel.isJobNativeJob))
                        {
						metaData.Any[2] = elem;
						metaData.Any[2].InnerXml = credType.metadata.Any[i].InnerXml;
                            if (!String.IsNullOrEmpty(metaData.Any[2].InnerXml))
                                metaData.Any[2].Attributes.Append(attr);
						}
					}
				}
			}
			//Assigning job log authentication tags only once
			if (Device.EaSession.AuthExEnabled && Device.OSA40Model())
			{
				// Job-log items need both extended authentication and the 4.0 model. Keys other
				// than the three matched here are skipped, and values are set as text, not XML.
				foreach (string key in Device.ControlPanel.PrinterDataInfoJobLogItems.Keys)
				{
					if (key == "computer-name")
					{
						//Create an Element
						XmlElement mysquare = new XmlDocument().CreateElement("property", "urn:schemas-sc-jp:mfp:osa-1-1"); ;

						//create an xml attribute
						XmlAttribute attribute = mysquare.OwnerDocument.CreateAttribute("sys-name");
						attribute.Value = key; //assign value to attribute
						metaData.Any[3] = mysquare;
						metaData.Any[3].InnerText = Device.ControlPanel.PrinterDataInfoJobLogItems.Get(key);
						metaData.Any[3].Attributes.Append(attribute);
					}
					else if (key == "filename")
					{
						//Create an Element
						XmlElement mysquare = new XmlDocument().CreateElement("property", "urn:schemas-sc-jp:mfp:osa-1-1"); ;

						//create an xml attribute
						XmlAttribute attribute = mysquare.OwnerDocument.CreateAttribute("sys-name");
						attribute.Value = key; //assign value to attribute
						metaData.Any[4] = mysquare;
						metaData.Any[4].InnerText = Device.ControlPanel.PrinterDataInfoJobLogItems.Get(key);
						metaData.Any[4].Attributes.Append(attribute);
					}
					else if (key == "class-code")
					{
						//Create an Element
						XmlElement mysquare = new XmlDocument().CreateElement("property", "urn:schemas-sc-jp:mfp:osa-1-1"); ;

						//create an xml attribute
						XmlAttribute attribute = mysquare.OwnerDocument.CreateAttribute("sys-name");
						attribute.Value = key; //assign value to attribute
						metaData.Any[5] = mysquare;
						metaData.Any[5].InnerText = Device.ControlPanel.PrinterDataInfoJobLogItems.Get(key);
						metaData.Any[5].Attributes.Append(attribute);
					}
				}

				if (jobResultEnhancementrequired && Device.OSA40Model())
				{
					// Job-result keys also map to fixed slots. For example, a "Limit Category"
					// entry always lands in slot 8 and an "Error Cause" entry in slot 10.
					foreach (string key in Device.ControlPanel.PropertyJobLogItems.Keys)
					{
						if (key == "Job Id")
						{
							//Create an Element
							XmlElement mysquare = new XmlDocument().CreateElement("property", "urn:schemas-sc-jp:mfp:osa-1-1"); ;

							//create an xml attribute
							XmlAttribute attribute = mysquare.OwnerDocument.CreateAttribute("sys-name");
							attribute.Value = key; //assign value to attribute
							metaData.Any[6] = mysquare;
							metaData.Any[6].InnerText = Device.ControlPanel.PropertyJobLogItems.Get(key);
							metaData.Any[6].Attributes.Append(attribute);
						}
						else if (key == "Paper Source")
						{
							//Create an Element
							XmlElement mysquare = new XmlDocument().CreateElement("property", "urn:schemas-sc-jp:mfp:osa-1-1"); ;

							//create an xml attribute
							XmlAttribute attribute = mysquare.OwnerDocument.CreateAttribute("sys-name");
							attribute.Value = key; //assign value to attribute
							metaData.Any[7] = mysquare;
							metaData.Any[7].InnerText = Device.ControlPanel.PropertyJobLogItems.Get(key);
							metaData.Any[7].Attributes.Append(attribute);
						}
						else if (key == "Limit Category")
						{
							//Create an Element
							XmlElement mysquare = new XmlDocument().CreateElement("property", "urn:schemas-sc-jp:mfp:osa-1-1"); ;

							//create an xml attribute
							XmlAttribute attribute = mysquare.OwnerDocument.CreateAttribute("sys-name");
							attribute.Value = key; //assign value to attribute
							metaData.Any[8] = mysquare;
							metaData.Any[8].InnerText = Device.ControlPanel.PropertyJobLogItems.Get(key);
							metaData.Any[8].Attributes.Append(attribute);
						}
						else if (key == "class-code")
						{
							//Create an Element
							XmlElement mysquare = new XmlDocument().CreateElement("property", "urn:schemas-sc-jp:mfp:osa-1-1");

							//create an xml attribute
							XmlAttribute attribute = mysquare.OwnerDocument.CreateAttribute("sys-name");
							attribute.Value = key; //assign value to attribute
							metaData.Any[9] = mysquare;
							metaData.Any[9].InnerText = Device.ControlPanel.PropertyJobLogItems.Get(key);
							metaData.Any[9].Attributes.Append(attribute);
						}
						else if (key == "Error Cause")
						{
							//Create an Element
							XmlElement mysquare = new XmlDocument().CreateElement("property", "urn:schemas-sc-jp:mfp:osa-1-1"); ;

							//create an xml attribute
							XmlAttribute attribute = mysquare.OwnerDocument.CreateAttribute("sys-name");
							attribute.Value = key; //assign value to attribute
							metaData.Any[10] = mysquare;
							metaData.Any[10].InnerText = Device.ControlPanel.PropertyJobLogItems.Get(key);
							metaData.Any[10].Attributes.Append(attribute);
						}
					}
				}
			}
			return metaData;
		}


		/// <summary>
		/// Runs on a thread-pool thread with the Pair queued by _sendEvent. The native-job flag is
		/// read once before any send, and a SOAP fault on any URL checks this saved value, not the
		/// current one.
		/// </summary>
		private static void _thread_send(object o)
		{
			bool prevSetting = Device.ControlPanel.isJobNativeJob;

            string wsdlVersion = Device.WsdlVersion;
			Pair p = (Pair)o;

			EVENT_DATA_TYPE data = (EVENT_DATA_TYPE)p.A;
			ArrayList urlList = (ArrayList)p.B;

			MFPCoreWS ws = new MFPCoreWS();
            // Timeout is in milliseconds, so each call may wait up to 60 seconds before failing.
            ws.Timeout = 60 * 1000;

            // A configured proxy is used only when both HTTPConversation flags are set. Otherwise
            // an empty proxy is assigned, so requests go direct.
            if(HTTPConversation._proxyEnabled && HTTPConversation._isExtended)
			{
				UserConfig config = UserConfig.Load();

				// Decode Password
				string encryptedPassword = config.ProxyPassword;
				SecureString sstr = Preferences.DecryptString(encryptedPassword);
				string proxyPassword;
				// The decrypted SecureString is copied to an unmanaged BSTR so it can be read as a
				// string. The BSTR is freed in finally even if the copy throws.
				IntPtr ptr = System.Runtime.InteropServices.Marshal.SecureStringToBSTR(sstr);
				try
				{
					proxyPassword = Marshal.PtrToStringBSTR(ptr);
				}
				finally
				{
					Marshal.FreeBSTR(ptr);
				}
				
				// With an empty proxy host, no proxy is assigned here and the client keeps its
				// default.
				if (!string.IsNullOrEmpty(config.ProxyHost))
				{
					ws.Proxy = new WebProxy(config.ProxyHost, config.ProxyHttpPort);
					ws.Proxy.Credentials = new NetworkCredential(config.ProxyUsername, proxyPassword);
				}

 			}
			else
			{
				ws.Proxy = GlobalProxySelection.GetEmptyWebProxy();
			}

			foreach (string url in urlList)
			{
				ws.Url = url;

				// encode the URL if using SOAP logger
				if (Device.ControlPanel.WSLogEnabled)
				{
					ws.Url = "http://127.0.0.1:" + WS.WSHttpProxy.WSproxyPort.ToString(CultureInfo.InvariantCulture) + "/" + ws.Url.Replace("://", "/");
				}

				// The trace records the subscribed URL, not the rewritten one.
				TraceView.WriteMessageRequest("Event", MessageEndpoint.MFP, MessageEndpoint.App, MessageType.WS, url,
											  data, wsdlVersion);
				try
				{
					// wsdlVersion is passed by ref, so any value the call writes back is used in
					// the trace and request for the next URL.
					ws.Event(data, ref wsdlVersion,
						Device.Config.Product_family.ToString(CultureInfo.InvariantCulture),
						Device.Config.Product_version, Device.Config.Operation_version);
				}
				catch (SoapException sex)
				{
					Trace.WriteLine(sex.Message);

					// A SOAP fault clears the native-job flag and shows a blocking message box
					// only when the flag saved at the start was set. Both happen on the worker
					// thread.
					if (prevSetting == true)
					{
						Device.ControlPanel.isJobNativeJob = false;
						MessageBox.Show(Device.ControlPanel,
							Resource.ResourceManager.FormatMessage("EVENTREQFAILED","")
							, Resource.ResourceManager.FormatMessage("JOBSIMULATOR",""), MessageBoxButtons.OK,
				                MessageBoxIcon.Stop);
					}
					// Each failure moves on to the next URL, so one failing endpoint does not stop
					// delivery to the rest. No response is traced for that endpoint.
					continue;
				}
				catch (WebException wex)
				{
					Trace.WriteLine(wex.Message);
					continue;
				}
				catch (System.InvalidOperationException simEx)
				{
					Trace.WriteLine(simEx.Message);
					continue;
				}

				TraceView.WriteMessageResponse("Event", MessageEndpoint.App, MessageEndpoint.MFP, MessageType.WS, null);
			}
		}
	}
}
