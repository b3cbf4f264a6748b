/*
 * Queues analytics requests as URLs and sends them one at a time to a fixed host through
 * coroutines. Queued URLs are mirrored in PlayerPrefs, so unsent ones survive a restart. The
 * static constructor restores the queue, creates a persistent helper object to run coroutines, and
 * starts fetching a player id for the device. Sending starts only once an id is known, and
 * placeholder text in queued URLs is swapped for the player and device ids at send time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._Scripts {
	class Analytics {
		#region Serializable

		/// <summary>
		/// Queue of pending request URLs; every add or remove writes the whole buffer back to
		/// PlayerPrefs as JSON.
		/// </summary>
		[Serializable]
		class Buffer {
			public List<string> Temp;

			public string GetItem() {
				if(Temp.Count == 0) {
					return null;
				}
				return Temp[0];
			}

			public void AddItem(string item) {
				Temp.Add(item);
				PlayerPrefs.SetString(AnalyticsKey, JsonUtility.ToJson(this));
			}

			public void RemoveItem(string item) {
				Temp.Remove(item);
				PlayerPrefs.SetString(AnalyticsKey, JsonUtility.ToJson(this));
			}
		}

		#endregion

		private const string AnalyticsKey = "AnalyticsKey_P{UH9asfas";
		private const string PlayerIdKey = "PlayerIdKey_{OInj9-kaj";
		private const string Host = "http://analytics.example/api/analytics/alienDerby";
		/// <summary>
		/// IsSend stops a second send loop from starting, InInit stops overlapping id fetches, and
		/// IsInit becomes true once a player id is known.
		/// </summary>
		private static Buffer ReqestBuffer;
		private static bool IsSend;
		private static bool IsInit;
		private static bool InInit;
		private static int PlayerId;
		private static MonoBehaviour Helper;

		public class Parametr {
			public string Key;
			public string Value;
		}

		public enum Request {
			PlayerInit,
			ImprovingSkill,
			ResetSkills,
			ImprovingPerk,
			ResetPerks,
			EndSceneInfo,
			PlayerBuyers,
		}

		#region Propterty

		/// <summary>
		/// Reads the Android secure android_id through Java interop, so it needs an Android player
		/// to run.
		/// </summary>
		public static string DeviceId {
			get {
				AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject obj_Resolver = obj_Activity.Call<AndroidJavaObject>("getContentResolver");
				AndroidJavaClass clsSecure = new AndroidJavaClass ("android.provider.Settings$Secure");
				return clsSecure.CallStatic<String>("getString", obj_Resolver, "android_id");
			}
		} 

		#endregion

		#region Init
		
		static Analytics() {
			if (PlayerPrefs.HasKey(AnalyticsKey)) {
				string json = PlayerPrefs.GetString(AnalyticsKey);
				if (String.IsNullOrEmpty(json)) {
					ReqestBuffer = new Buffer {Temp = new List<string>()};
				} else {
					ReqestBuffer = JsonUtility.FromJson<Buffer>(json);
				}
			} else {
				ReqestBuffer = new Buffer {Temp = new List<string>()};
			}

			// Coroutines need a MonoBehaviour, so a hidden GameObject that outlives scene loads
			// hosts them.
			Helper = new GameObject("Analytics").AddComponent<Help>();
			MonoBehaviour.DontDestroyOnLoad(Helper.gameObject);
			Init();
		}

		public static void Init() {
			if (IsInit) {
				return;
			}

			// With a stored id the class is ready at once, yet GetId still runs to register the
			// device again.
			if (PlayerPrefs.HasKey(PlayerIdKey)) {
				PlayerId = PlayerPrefs.GetInt(PlayerIdKey);
				Analytics.IsInit = true;
			}
			Helper.StartCoroutine(GetId());
		}

		private static IEnumerator GetId() {
			if (InInit) {
				yield break;
			}
			InInit = true;
			Parametr[] parametrs;
			// A known player sends only device and game; a new one also sends an empty name and
			// the app version.
			if (PlayerPrefs.HasKey(PlayerIdKey)) {
				parametrs = new[] {
					new Parametr {
						Key = "deviceId",
						Value = DeviceId
					},
					new Parametr {
						Key = "gameName",
						Value = "alienDerby",
					},
				};
			} else {
				parametrs = new[] {
					new Parametr {
						Key = "deviceId",
						Value = DeviceId
					},
					new Parametr {
						Key = "gameName",
						Value = "alienDerby",
					},
					new Parametr {
						Key = "playerName",
						Value = string.Empty,
					},
					new Parametr {
						Key = "version",
						Value = Application.version,
					}
				};
			}

			WWW www = new WWW(Host + "/actions/player-init" + ParametrsBuilder(parametrs));
			yield return www;
			// A body that is not an integer id fails like an error, so a later init tries again.
			int playerId;
			if (!String.IsNullOrEmpty(www.error) || !int.TryParse(www.text, out playerId)) {
				InInit = false;
				Debug.Log(www.error);
				yield break;
			}

			PlayerId = playerId;
			PlayerPrefs.SetInt(PlayerIdKey, PlayerId);

			InInit = false;
			IsInit = true;
		}

		#endregion

		public static void Send(Request reqestType, params Parametr[] parametrs) {
			string reqest;
			switch (reqestType) {
				case Request.PlayerInit:
					reqest = "/actions/player-init";
					break;
				case Request.ImprovingSkill:
					reqest = "/actions/improving-skill";
					break;
				case Request.ResetSkills:
					reqest = "/actions/reset-skills";
					break;
				case Request.ImprovingPerk:
					reqest = "/actions/improving-perk";
					break;
				case Request.ResetPerks:
					reqest = "/actions/reset-perks";
					break;
				case Request.EndSceneInfo:
					reqest = "/actions/end-scene-info";
					break;
				case Request.PlayerBuyers:
					reqest = "/actions/player-buyers";
					break;
				default:
					throw new ArgumentOutOfRangeException("reqestType", reqestType, null);
			}
			Send(reqest, parametrs);
		}

		/// <summary>
		/// The URL is Host, then the path, then the query string. It is queued before any sending,
		/// so it is kept even if this attempt fails. Before init the send coroutine quits at once,
		/// and the item waits for a later Send.
		/// </summary>
		public static void Send(string reqest, params Parametr[] parametrs) {
			reqest = Host + reqest;
			reqest += ParametrsBuilder(parametrs);
			ReqestBuffer.AddItem(reqest);
			if (!IsInit) {
				Init();
			}
			Helper.StartCoroutine(Send());
		}

		private static IEnumerator Send() {
			if (IsSend || !IsInit) {
				yield break;
			}
			IsSend = true;

			string item;
			while ((item = ReqestBuffer.GetItem()) != null) {
				string reqest = item.Replace("PlayerIdValue", PlayerId.ToString());
				reqest = reqest.Replace("DeviceIdValue", DeviceId);

				WWW www = new WWW(reqest);
				yield return www;

				if (!String.IsNullOrEmpty(www.error)) {
					Debug.Log(www.error);
					// On error the loop stops with the failed item still at the head, so it is
					// retried first on the next Send.
					break;
				} 
				ReqestBuffer.RemoveItem(item);
			}
			IsSend = false;

		}

		/// <summary>
		/// Joins keys and values as given: Key a with Value 1 and Key b with Value x gives
		/// "?a=1&amp;b=x"; null or empty input gives an empty string.
		/// </summary>
		private static string ParametrsBuilder(params Parametr[] parametrs) {
			if (parametrs == null || parametrs.Length == 0) {
				return string.Empty;
			}
			string reqest = "?";
			for (int i = 0; i < parametrs.Length; i++) {
				if (i > 0) {
					reqest += "&";

				}
				reqest += parametrs[i].Key;
				reqest += "=";
				reqest += parametrs[i].Value;
			}
			return reqest;
		}

		#region WTF Unity

		/// <summary>
		/// Empty behaviour that exists only to host the coroutines.
		/// </summary>
		private class Help : MonoBehaviour {}

		#endregion
	}
}
