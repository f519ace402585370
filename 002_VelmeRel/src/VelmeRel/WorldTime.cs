/*
 * Supplies the current date from a web time service and creates its own GameObject on first use. A
 * network fetch happens at most once every 15 minutes. In between, the last fetched date is
 * advanced by the local time elapsed since that fetch. Debug builds shift every result forward by
 * testAdditionalDays.
 */
using System;
using System.Collections;
using UnityEngine;

namespace VelmeRel {
    public class WorldTime : MonoBehaviour {
        private static WorldTime _instance;
        public static WorldTime Instance {
            get {
                // Creates a host object when none exists; OnDestroy clears the reference so the
                // next access builds a fresh one.
                if (_instance == null) {
                    var go = new GameObject("_WorldTime");
                    _instance = go.AddComponent<WorldTime>();
                }
                return _instance;
            }
        }

        void Awake() {
            _instance = this;
        }

        void OnDestroy() {
            _instance = null;
        }

        /// <summary>
        /// Both start at DateTime.MinValue, so the first call always finds more than 15 minutes
        /// elapsed and fetches.
        /// </summary>
        DateTime localFetchingTime;
        DateTime lastFetchedTime;

        public int testAdditionalDays;
        int additionalDays;


        public static void GetTime(Action<DateTime> onDone, Action<string> onError = null)
        {
            Instance.FetchTime(onDone, onError);
        }

        void FetchTime(Action<DateTime> onDone, Action<string> onError = null){
			TimeSpan ts = DateTime.Now - localFetchingTime;
			if (ts.TotalMinutes > 15)
			{
				//update 
				StartCoroutine(_FetchTime(onDone, onError));

			}
			else
			{
				//return value
				DateTime d = lastFetchedTime + ts;
				if (Debug.isDebugBuild)
				{
					TimeSpan ad = new TimeSpan(testAdditionalDays, 0, 0, 0);
					if (onDone != null)
						onDone(d + ad);
				}
				else
				{
					if (onDone != null)
						onDone(d);
				}
			}
		}

        IEnumerator _FetchTime (Action<DateTime> onDone, Action<string> onError) {
            DateTime result = DateTime.MinValue;
            WWW request = new WWW("https://api.timezonedb.com/v2.1/get-time-zone?key=YOUR_TIMEZONEDB_KEY&format=json&by=zone&zone=Asia/Tehran");
            yield return request;
            if (!string.IsNullOrEmpty(request.error))
            {
                if (onError != null)
                    onError(request.error);
                yield break;
            }
            string html = request.text;
            // A response without the "formatted" key is passed whole to onError and leaves the
            // cache untouched.
            if (html.IndexOf("formatted") == -1)
            {
                if (onError != null)
                    onError(html);
                yield break;
            }
            // Reads a yyyy-MM-dd value after the "formatted" key. The nine-character key plus its
            // closing quote, colon and opening quote put the year at offset 12, the month at 17
            // and the day at 20; the time of day is ignored.
            string year = html.Substring(html.IndexOf("formatted") + 12, 4);
            string month = html.Substring(html.IndexOf("formatted") + 17, 2);
            string day = html.Substring(html.IndexOf("formatted") + 20, 2);
            Debug.Log(year + month + day);
            result = new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
            // The cache changes only after a successful parse and stores the date without the
            // debug offset.
            lastFetchedTime = result;
            localFetchingTime = DateTime.Now;

			if (Debug.isDebugBuild)
			{
				TimeSpan ad = new TimeSpan(testAdditionalDays, 0, 0, 0);
				if (onDone != null)
					onDone(result + ad);
			}
			else
			{
				if (onDone != null)
					onDone(result);
			}
		}
    }



}
