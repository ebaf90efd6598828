/*
 * Keeps analytics payloads in a disk-backed queue and starts batched sends. Each report is written
 * to a numbered JSON file in a folder under Application.persistentDataPath, a new file begins
 * after 100 items, and PlayerPrefs keeps the index of the oldest unread file so queued events
 * survive restarts. Report queues a payload and starts a send when forced or when ShouldSend
 * holds. The send coroutine waits for app config, a resource-enumerate command and no send in
 * flight, then calls SendEvents, which subclasses provide. The completion hooks clear the
 * in-flight flag and send again while enough remains.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.Core.V1.AppData;
using Newtonsoft.Json;
using System.IO;

namespace CYDAVIK.Analytics.V1
{
	/// <summary>
	/// BaseAnalyticsReporter will contain all necessary header information to send to the server
	/// </summary>
	public class BaseAnalyticsReporter<T, P, WSR> : 
		MonoBehaviourSingleton<T>,
		ISynapseListener<ResourceEnumerateSC>
		where T : MonoBehaviour 
		where P : class ,new() 
		where WSR: WebServicesResponse

	{
		/// <summary>
		/// 10 events are batched together and sent to the server
		/// </summary>
		protected static int EVENT_QUEUE_SIZE = 10;
		
		/// <summary>
		/// Set once a resource-enumerate command arrives; sending waits for it.
		/// </summary>
		protected bool m_resourceEnumerateLoaded = false;
		/// <summary>
		/// Sending waits while this is true; OnEventsSent and OnEventsFailure clear it.
		/// </summary>
		protected bool m_isReporting = false;

		[SerializeField]
		protected string m_eventLog = "log_event";

		/// <summary>
		/// Lets only one copy of LoadAppDataAndSendReports wait at a time; requests made while it
		/// waits return at once.
		/// </summary>
		private bool isCoroutineRunning;
		protected AnalyticsCache<P> m_analyticsQueue = new AnalyticsCache<P>();
		/// <summary>
		/// A file-backed queue with a read side and a write side, each with its own file index.
		/// While the two indexes are equal, both queue fields refer to the same Queue object, so
		/// reads and writes see each other's changes.
		/// </summary>
		protected class AnalyticsCache<U> where U : class
		{
			public int m_ppReadIndex = 0;
			private string m_readFileName;
			private string m_startingFileIndexKey;//PlayerPrefs
			private Queue<U> m_readPayloadList = new Queue<U>();//Payload payload

			public int m_ppWriteIndex = 0;
			private string m_writeFileName;
			private Queue<U> m_writePayloadList = new Queue<U>();
			private string m_fileNameFormat;

			private string m_folderName;

			/// <summary>
			/// True when older files are pending or the write queue holds items.
			/// </summary>
			public bool HasEvents
			{
				get { return m_ppReadIndex != m_ppWriteIndex || m_writePayloadList.Count > 0; }
			}

			/// <summary>
			/// Needs pending files or more than EVENT_QUEUE_SIZE items in the write queue; with a
			/// size of 10, the eleventh payload triggers a send.
			/// </summary>
			public bool ShouldSend
			{
				get { return m_ppReadIndex != m_ppWriteIndex || m_writePayloadList.Count > EVENT_QUEUE_SIZE; }
			}

			/// <summary>
			/// The whole write queue is rewritten to its file on every add. At 100 items the write
			/// side moves to the next file index; the old file stays on disk and is loaded later
			/// when reading reaches it.
			/// </summary>
			public void AddPayload(U payload)
			{
				if (m_writePayloadList.Count >= 100)
				{
					// When read and write use different files, the queue is not shared and can be
					// cleared; when they share one, a new queue is made so the reader keeps the
					// old items.
					if (m_ppReadIndex != m_ppWriteIndex)
					{
						m_writePayloadList.Clear(); //We are replacing current file
					}
					else
					{
						m_writePayloadList = new Queue<U>();
					}

					m_ppWriteIndex++;

					m_writeFileName = GetAbsoluteFileName(m_ppWriteIndex);
				}
				m_writePayloadList.Enqueue(payload);
				WriteToFile(m_writePayloadList, m_writeFileName);
			}

			/// <summary>
			/// When the read side is empty, it returns without touching eventList, after switching
			/// to the write queue and deleting all files with the indexes reset to 0.
			/// </summary>
			public void GetNextBatchOfEvent(List<U> eventList)
			{
				if (m_readPayloadList.Count == 0)
				{
					if (m_readPayloadList != m_writePayloadList)
					{
						m_readPayloadList = m_writePayloadList;
						CleanAllLogs();
					}

					//no more events to send
					return;
				}
				// Takes up to EVENT_QUEUE_SIZE items out of memory and updates the disk at once,
				// before any send result is known; a drained file moves the read side on,
				// otherwise the remainder is written back.
				eventList.Clear();
				while (m_readPayloadList.Count > 0 && eventList.Count < EVENT_QUEUE_SIZE)
				{
					eventList.Add(m_readPayloadList.Dequeue());
				}
				if (m_readPayloadList.Count == 0)
				{
					MoveToNextFile();//Only write to file if we did really send events without error
				}
				else
				{
					WriteToFile(m_readPayloadList, m_readFileName);
				}
			}

			/// <summary>
			/// Must run before AddPayload or any read, since it sets the folder, the file format
			/// and the indexes. The read index comes from PlayerPrefs; if its file is missing, all
			/// files are deleted and numbering restarts at 0.
			/// </summary>
			public void Init(string folderName, string fileNameFormat, string startingFileIndexKey)
			{
				m_fileNameFormat = fileNameFormat;
				string persist = Application.persistentDataPath;
				m_folderName = Path.Combine(persist, folderName);

				if (!Directory.Exists(m_folderName))
				{
					Directory.CreateDirectory(m_folderName);
				}

				m_startingFileIndexKey = startingFileIndexKey;

				m_ppReadIndex = PlayerPrefs.GetInt(startingFileIndexKey, 0);

				m_readFileName = GetAbsoluteFileName(m_ppReadIndex);

				if (FileExists(m_ppReadIndex) == false)
				{
					CleanAllLogs();
				}

				m_ppWriteIndex = m_ppReadIndex;
				// The write index becomes the last file in the unbroken run that starts at the
				// read index: with files 3, 4 and 5 and a read index of 3, writing continues on
				// file 5.
				int i = m_ppReadIndex;
				do
				{
					m_ppWriteIndex = i++;
				}
				while (FileExists(i));

				m_writeFileName = GetAbsoluteFileName(m_ppWriteIndex);
				m_writePayloadList = LoadDataFromFile(m_writeFileName);

				if (m_ppWriteIndex == m_ppReadIndex)
				{
					m_readPayloadList = m_writePayloadList;
				}
				else
				{
					m_readPayloadList = LoadDataFromFile(m_readFileName);
				}
			}

			/// <summary>
			/// Deletes the whole folder, including any files not yet read.
			/// </summary>
			private void CleanAllLogs()
			{
				Directory.Delete(m_folderName, true);
				Directory.CreateDirectory(m_folderName);
				ResetFileNumber();
			}

			private void WriteToFile(Queue<U> payloadList, string fileName)
			{
				using (FileStream fileStream = new FileStream(fileName, FileMode.Create))
				using (StreamWriter writer = new StreamWriter(fileStream))
				{
					writer.Write(JsonConvert.SerializeObject(payloadList));
				}
			}

			/// <summary>
			/// Called once the read queue is empty. If read and write share one file, numbering
			/// resets. Otherwise the read file is deleted and the index advances; reaching the
			/// write file renumbers it to 0 and rewrites the write queue there, so read 2 and write
			/// 3 end as file 0.
			/// </summary>
			private void MoveToNextFile()
			{
				if (m_ppReadIndex == m_ppWriteIndex)
				{
					m_readPayloadList = m_writePayloadList;
					ResetFileNumber();
				}
				else
				{
					File.Delete(m_readFileName);
					m_ppReadIndex++;
					if (m_ppReadIndex == m_ppWriteIndex)
					{
						m_readPayloadList = m_writePayloadList;
						ResetFileNumber();
						WriteToFile(m_writePayloadList, m_writeFileName);
					}
					else if (FileExists(m_ppReadIndex))
					{
						// Saving the read index lets Init resume at this file after a restart.
						PlayerPrefs.SetInt(m_startingFileIndexKey, m_ppReadIndex);
						m_readFileName = GetAbsoluteFileName(m_ppReadIndex);
						m_readPayloadList = LoadDataFromFile(m_readFileName);
					}
					else
					{
						//file impossibly moved forward to not existing file so we avoid reading bad formated file
						m_readPayloadList = m_writePayloadList;
						CleanAllLogs();
					}
				}
			}

			/// <summary>
			/// Deletes the current read and write files and saves index 0, so the next start begins
			/// at file 0.
			/// </summary>
			private void ResetFileNumber()
			{
				if(string.IsNullOrEmpty(m_readFileName) == false)
				{ 
					File.Delete(m_readFileName);
				}
				if (string.IsNullOrEmpty(m_writeFileName) == false)
				{
					File.Delete(m_writeFileName);
				}

				m_ppReadIndex = 0;
				m_ppWriteIndex = 0;
				m_readFileName = GetAbsoluteFileName(0);
				m_writeFileName = m_readFileName;
				PlayerPrefs.SetInt(m_startingFileIndexKey, 0);
				PlayerPrefs.Save();
			}

			/// <summary>
			/// A missing, unreadable or unparsable file gives an empty queue; errors are only
			/// logged.
			/// </summary>
			private Queue<U> LoadDataFromFile(string fileName)
			{
				Queue<U> list = null;
				try
				{
					if (File.Exists(fileName))
					{
						using (FileStream fileStream = new FileStream(fileName, FileMode.Open))
						using (StreamReader reader = new StreamReader(fileStream))
						{
							List<U> items = JsonConvert.DeserializeObject<List<U>>(reader.ReadToEnd());
							if (items != null)
							{
								list = new Queue<U>(items);
							}
						}
					}
				}
				catch (Exception e)
				{
					Debug.LogError(fileName);
					Debug.LogError(e.Message);
				}

				return list ?? new Queue<U>();
			}

			private bool FileExists(int index)
			{
				string cur = GetAbsoluteFileName(index);
				return File.Exists(cur);
			}

			/// <summary>
			/// With the default format and index 2, this is LogEvent_2.dat inside the LogEvent
			/// folder under persistentDataPath.
			/// </summary>
			private string GetAbsoluteFileName(int index)
			{
				string relativeFile = string.Format(m_fileNameFormat, index);
				string file = Path.Combine(m_folderName, relativeFile);
				return file;
			}
		}
		[SerializeField]
		protected string m_folderName = "LogEvent";
		[SerializeField]
		protected string m_fileNameFormat = "LogEvent_{0}.dat";
		[SerializeField]
		protected string m_startingFileIndexKey = "logeventstartingfileindexkey";
		protected List<P> m_events = new List<P>();

		protected static JsonSerializerSettings jsonSSetting = new JsonSerializerSettings()
		{ 
			NullValueHandling = NullValueHandling.Ignore
		};

		/// <summary>
		/// EVENT_QUEUE_SIZE is static, so in debug builds this sets a batch size of 1 for every
		/// reporter of this closed generic type.
		/// </summary>
		protected void Awake()
		{
			if (Debug.isDebugBuild)
			{
				EVENT_QUEUE_SIZE = 1;
			}
		}

		public void HandleSC(ResourceEnumerateSC command)
		{
			m_resourceEnumerateLoaded = true;
		}

		/// <summary>
		/// Opens the on-disk queue and, if events remain from earlier runs, starts a send.
		/// </summary>
		protected virtual void Start()
		{
			m_analyticsQueue.Init(m_folderName, m_fileNameFormat, m_startingFileIndexKey);
			if (m_analyticsQueue.HasEvents)
			{
				Debug.LogWarning("AnalyticsReporter: Events exist. Sending now");
				StartCoroutine(CheckConnectivityAndSendReports());
			}
		}

		private void SendReports()
		{
			StartCoroutine(LoadAppDataAndSendReports());
		}

		/// <summary>
		/// The payload is stored on disk before any send is tried, so it is kept when sending is
		/// skipped.
		/// </summary>
		public void Report(P payload, bool forceSend = false)
		{
			m_analyticsQueue.AddPayload(payload);
			if (forceSend || m_analyticsQueue.ShouldSend)
			{
				SendReports();
			}
		}

		public void ForceSend()
		{
			SendReports();
		}

		protected IEnumerator CheckConnectivityAndSendReports()
		{
			StartCoroutine(LoadAppDataAndSendReports());
			yield break;
		}

		/// <summary>
		/// Returns at once when there is no connection or the web services have no resource
		/// payload, leaving events queued. Otherwise it waits until config is loaded, no send is in
		/// flight and resources are enumerated, then calls SendEvents.
		/// </summary>
		IEnumerator LoadAppDataAndSendReports()
		{
			if(isCoroutineRunning)
			{
				yield break;
			}
			isCoroutineRunning = true;
			if (ConnectivityManager.Instance.HasConnection == false || WebServicesWrapper.instance.resourcePayload == null)
			{
				isCoroutineRunning = false;
				yield break;
			}

			Func<bool> prerequisite = () =>
			{
				return AppData.IsConfigLoaded && m_isReporting == false && m_resourceEnumerateLoaded;
			};
			yield return new WaitUntil(prerequisite);

			SendEvents();
			isCoroutineRunning = false;
		}

		/// <summary>
		/// Hook for subclasses to take a batch and post it; the base does nothing.
		/// </summary>
		protected virtual void SendEvents()
		{

		}

		/// <summary>
		/// Both completion hooks clear m_isReporting so a waiting send can go ahead, and they send
		/// again when ShouldSend still holds.
		/// </summary>
		protected virtual void OnEventsSent(WSR response)
		{
			m_isReporting = false;
			//in case we still have data to be sent
			if (m_analyticsQueue.ShouldSend)
			{
				ForceSend();
			}
		}

		protected void OnEventsFailure()
		{
			m_isReporting = false;
			Debug.LogWarning("AnalyticsReporter: Failed to send analytics");
			//try to send again
			if (m_analyticsQueue.ShouldSend)
			{
				ForceSend();
			}
		}
	}
}
