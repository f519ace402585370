/*
 * Tracks the player's subscription state and daily rewards, keeping the phone number, tokens,
 * registration flags and last rewarded day in ObscuredPrefs so they survive restarts. A single
 * instance, set in Awake, backs the static API. Store and server results update the flags, and
 * each flag change raises OnUserStateChanged. Reward checks get the date from WorldTime, count the
 * days since the last reward and raise OnReward, while a wait overlay covers the screen until the
 * check ends. Cancellation and status queries run as coroutines against the configured server.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

namespace VelmeRel 
{
	/// <summary>
	/// A communicator with alraren, used to manage subscriptions, registrations and rewards
	/// </summary>
	public class Alraren : MonoBehaviour
	{
		/// <summary>
		/// Carries the number of days being rewarded; the receiver decides what a day is worth.
		/// </summary>
		public static event Action<int> OnReward;
		public static event Action<bool> OnUserStateChanged;
		public static event Action<Messages> OnMessage;
		public static event Action OnIntroDone;

		/// <summary>
		/// Set by the most recent Awake; static members dereference it without a check, so an
		/// Alraren must exist before they are used.
		/// </summary>
		private static Alraren _instance;

		public GameObject waitOverlay;

		public Markets Market;
		/// <summary>
		/// If true, users given a free subscription for 48 hours, users can close the application or use the intro later.
		/// if false, users redirected to intro at the first time they run the application and can't close it before registration.
		/// </summary>		
		public bool IsFreeFor48Hours;

		[Multiline]
		public string[] introText;

		public string inviteText;
		public string url;
		/// <summary>
		/// Store component used to query subscription status and to start a subscription.
		/// </summary>
		public CharkhooneIAP iap;
		
		public static string PhoneNumber
		{
			get { return ObscuredPrefs.GetString("AlrarenPhoneNumber"); }

			set { ObscuredPrefs.SetString("AlrarenPhoneNumber", value); }
		}

		public static bool HasPhoneNumber
		{
			// Checks only that the key exists, not its content.
			get { return ObscuredPrefs.HasKey("AlrarenPhoneNumber"); }
		}

		public static bool IsRegisteredViaStore
		{
			get { return ObscuredPrefs.GetInt("AlrarenRegisteredViaStore") == 1; }
			// Written only from the store status result in _DoneUser; the raised event reports
			// IsRegistered, not this flag.
			private set
			{
				ObscuredPrefs.SetInt("AlrarenRegisteredViaStore", value ? 1 : 0);
				Instance.UserStateChanged();
			}
		}

		public static bool IsRegisteredInServer
		{
			get { return ObscuredPrefs.GetInt("AlrarenRegisteredInServer") == 1; }
			set
			{
				ObscuredPrefs.SetInt("AlrarenRegisteredInServer", value ? 1 : 0);
				Instance.UserStateChanged();
			}
		}

		public static bool HasSeenIntro{
			get {return ObscuredPrefs.GetInt("HasWatchedIntro")==1;}
			set{ObscuredPrefs.SetInt("HasWatchedIntro",value?1:0);}
		}

		/// <summary>
		/// Day of year of the last granted reward, or -1 when none has been granted yet.
		/// </summary>
		private static int LastRewardDay
		{
			get { return ObscuredPrefs.GetInt("AlrarenLastReward", -1); }
			set { ObscuredPrefs.SetInt("AlrarenLastReward", value); }
		}

		private static string SubscribtionToken
		{
			get { return ObscuredPrefs.GetString("AlrarenSubscriptionToken"); }
			set { ObscuredPrefs.SetString("AlrarenSubscriptionToken", value); }
		}

		private static string SubscribtionPhoneNumber
		{
			get { return ObscuredPrefs.GetString("AlrarenSubscriptionPhoneNumber"); }
			set { ObscuredPrefs.SetString("AlrarenSubscriptionPhoneNumber", value); }
		}

		/// <summary>
		/// Registration is judged by the server flag alone; the store flag does not count.
		/// </summary>
		public static bool IsRegistered
		{
			get { return IsRegisteredInServer; }
		}

		public static Alraren Instance
		{
			get { return _instance; }
		}
		void Awake()
		{
			_instance = this;
			DontDestroyOnLoad(gameObject);
		}

	
		void Start()
		{
			Debug.Log(IsRegistered);
		}

		
		#region registeration

		public static void RegisteredViaStore(string token, string phoneNumber = "")
		{
			Instance._RegisteredViaStore(token, phoneNumber);
		}

		private void _RegisteredViaStore(string token, string phoneNumber = "")
		{
			// Setting the server flag raises OnUserStateChanged before the token and phone are
			// stored; a capped reward check follows.
			IsRegisteredInServer = true;
			SubscribtionToken = token;
			SubscribtionPhoneNumber = phoneNumber;

			GiveRewardConsideringTime();
		}

		private void UserStateChanged()
		{
			if (OnUserStateChanged != null)
				OnUserStateChanged(IsRegistered);
			
		}

		/// <summary>
		/// Only one pending callback is kept; a second GetUserState call before the first answer
		/// replaces it.
		/// </summary>
		private Action<bool> OnUserStateFetched;

		public static void GetUserState(Action<bool> OnUserStateFetched)
		{
			Instance.OnUserStateFetched = OnUserStateFetched;
			Instance.waitOverlay.SetActive(true);
			Instance.iap.IsUserRegistered(Instance._DoneUser);
		}

		private void _DoneUser(bool isRegistered)
		{
			Debug.Log("done user reg=" + isRegistered);
			// The caller's callback runs before the store flag is written. For registered users
			// the overlay stays up until the time fetch ends in _FetchTime_Done or
			// _FetchTime_OnError.
			if (OnUserStateFetched != null)
				OnUserStateFetched(isRegistered);


			IsRegisteredViaStore = isRegistered;
			if (isRegistered)
			{
				WorldTime.GetTime(_FetchTime_Done, _FetchTime_OnError);
			}
			else
			{
				waitOverlay.SetActive(false);
			}
			
		}
		#endregion
		#region Rewards

		/// <summary>
		/// -1 means no cap on rewarded days. Once _CheckTimeAndGiveReward sets it to 1 it stays 1,
		/// so later results through the one-argument _FetchTime_Done, including those reached from
		/// GetUserState, are also capped at one day.
		/// </summary>
		private int maxReward=-1;
		/// <summary>
		/// Checks for daily rewards and give it.
		/// </summary>
		public static void GiveRewardConsideringTime()
		{
			Instance._CheckTimeAndGiveReward();
		}
		
		private void _CheckTimeAndGiveReward()
		{
			this.maxReward = 1;
			// If the date cannot be fetched, _GiveRewardAnyway still grants a single day.
			WorldTime.GetTime(_FetchTime_Done, _GiveRewardAnyway);
		}

		private void _GiveRewardAnyway(string err){
			GiveReward(1);
		}

		public static void GiveReward()
		{
			Instance.GiveReward(1);
		}


		/// <summary>
		/// Does the user should see the intro.
		/// </summary>
		/// <returns><c>true</c> if this instance does need to see intro; otherwise, <c>false</c>.</returns>
		public static bool DoesNeedToSeeIntro(){
			// In free mode the intro is needed until the server flag is set; otherwise only until
			// HasSeenIntro is set.
			if(Instance.IsFreeFor48Hours){
				return !IsRegistered;
			}else{
				return !HasSeenIntro;
			}
		}

		

		private void GiveReward(int days)
		{
			// Raises OnReward with one day whenever a listener exists, without reading or updating
			// LastRewardDay.
			Debug.Log("reward");

			if (OnReward != null)
				OnReward(1);
		}

		private void _FetchTime_Done(DateTime today)
		{
			_FetchTime_Done(today,this.maxReward);
		}
		

		private void _FetchTime_Done(DateTime today, int maxReward = -1)
		{
			int reward = 0;
			if (LastRewardDay == -1)
			{
				reward = 1;
			}
			else
			{
				// Example: a last reward on day 100 and today on day 103 gives 3 days; on the same
				// day the result is 0 and nothing is granted.
				int days = today.DayOfYear - LastRewardDay;
				if (days < 0)
					days += new DateTime(today.Year - 1, 12, 31).DayOfYear;
				if (days > 0)
					reward = days;
			}
            Debug.Log("last day reward=" + LastRewardDay + ", today=" + today.DayOfYear + ", reward=" + reward);

            if (reward > 0)
					if (OnReward != null)
					{
                        // The day is saved only when a reward is raised and a listener exists, so
                        // days keep adding up while nobody listens. It is saved before the cap is
                        // applied, so days beyond the cap are lost; with a cap of 1, a five-day
                        // gap grants one day.
                        LastRewardDay = today.DayOfYear;
                        if (maxReward > 0)
						{
							reward = Mathf.Min(maxReward, reward);
						}
				
						Debug.Log("reward");
						OnReward(reward);
					}
			
			// Runs on every path, including when no reward is due.
			waitOverlay.SetActive(false);
		}

		private void _FetchTime_OnError(string obj)
		{
			// Reached only from GetUserState; a failed fetch here grants nothing and reports the
			// connection error.
			ShowMessage(Messages.CannotConnectToServerToFetchTime);
			waitOverlay.SetActive(false);
		}

		#endregion

		#region subscription
		public void SubscribeRequest()
		{
			// The store result goes into the same registration path that RegisteredViaStore uses.
			iap.Subscribe(subscribedSuccess);
		}

		private void subscribedSuccess(bool isSuccessful, string itemID, string token, string phoneNumber)
		{
			_RegisteredViaStore(token, phoneNumber);
		}

		public static void CancelSubscribtion(Action done, Action<string> error)
		{
			Instance._CancelSubscribtion(done, error);
		}

		private void _CancelSubscribtion(Action done, Action<string> error)
		{
			string baseURL = GetUrl() + "com.alraren.fisherbirds2/purchases/subscriptions/"+iap.dailySubscriptionItem+"/tokens/{0}:cancel?access_token=YOUR_ACCESS_TOKEN";

			string phone = string.Empty;
			if (string.IsNullOrEmpty(SubscribtionPhoneNumber) && !string.IsNullOrEmpty(PhoneNumber))
			{
				//for users who registered in server via error
				phone = "98" + PhoneNumber.Substring(1);
			}
			else
				phone = SubscribtionPhoneNumber;


			// The subscription token fills {0} after the item id has already been joined into the
			// path.
			string url = string.Format(baseURL, SubscribtionToken);
			StartCoroutine(_CancelSubscribtion(url, done, error));



		}

		private System.Collections.IEnumerator _CancelSubscribtion(string url, Action done, Action<string> error)
		{
			WWW www = new WWW(url);
			yield return www;
			// A transport error reaches the error callback and leaves all stored flags unchanged.
			if (!String.IsNullOrEmpty(www.error))
			{
				if (error != null)
					error(www.error);
			}
			else
			{
				string code = www.text.ToLower();
				// Any "404" in the response body counts as failure and passes the raw text to
				// error. Otherwise clearing the server flag also raises OnUserStateChanged.
				int index = code.IndexOf("404");
				if (index == -1)
				{
					IsRegisteredInServer = false; //must set before SetSubButton
					
					StartPanel.Instance.SetSubButton();

					if (done != null)
						done();
				}
				else
				{
					if (error != null)
						error(www.text);
				}

			}
		}
		/// <summary>
		/// Check is this user subscribed
		/// </summary>
		/// <param name="OnDone">On done.</param>
		public void IsUserRegistered(Action<bool> OnDone)
		{
			// A saved store flag answers true at once, without contacting the server.
			if (IsRegisteredViaStore)
			{
				if (OnDone != null)
					OnDone(true);
			}
			else
				StartCoroutine(_IsUserRegistered(OnDone));
		}

		private System.Collections.IEnumerator _IsUserRegistered(Action<bool> OnDone)
		{
			string phone = string.Empty;
			// Without a saved subscription phone, the first character of the stored phone number
			// is dropped and 98 is prefixed.
			if (string.IsNullOrEmpty(SubscribtionPhoneNumber) && !string.IsNullOrEmpty(PhoneNumber))
			{
				//for users who registered in server via error
				phone = "98" + PhoneNumber.Substring(1);
			}
			else
				phone = SubscribtionPhoneNumber;
			string url = GetUrl() + "irancell.php?action=status&token=" + SubscribtionToken + "&phone=" + phone;

			WWW www = new WWW(url);
			yield return www;
			// The parse works on lowercased text. After the "subscribed" key, the next quote
			// closes the key and the following one opens the value, whose next four characters
			// must read "true". So "subscribed":"true" yields true, while another value, a missing
			// quote or a missing key yields false.
			string code = www.text.ToLower();
			int index = code.IndexOf("subscribed");
			if (index != -1)
			{
				index = code.IndexOf("\"", index);
				if (index == -1)
				{
					if (OnDone != null)
						OnDone(false);
					yield break;
				}

				index = code.IndexOf("\"", index + 1);
				if (index == -1)
				{
					if (OnDone != null)
						OnDone(false);
					yield break;
				}

				string bl = code.Substring(index + 1, 4);
				bool result = false;
				if (bl == "true")
					result = true;
				Debug.Log("Result="+bl);
				if (OnDone != null)
					OnDone(result);
			}
			else if (OnDone != null)
				OnDone(false);

		}

		private string GetUrl()
		{
			// Appends a slash only when the configured url lacks one, so path pieces can be joined
			// directly.
			if (url.EndsWith("/"))
				return url;
			return url + "/";
		}

		#endregion

		
		public static void PhoneNumberRegistered(string _phoneNumber)
		{
			PhoneNumber = _phoneNumber;

			// The analytics call runs in the background and OnIntroDone fires without waiting for
			// it; the string form of StartCoroutine depends on the method keeping the name
			// CallAlraren.
			Instance.StartCoroutine("CallAlraren");
            if (OnIntroDone != null)
                OnIntroDone();
		}

		System.Collections.IEnumerator CallAlraren()
		{
			// Sends the stored phone number with its first character dropped in favor of the 98
			// prefix.
			WWW www = new WWW("https://apps.alraren.example/analytic/create/?service=parandegan&event=application_enter&phone=98" + PhoneNumber.Substring(1) + "&source=application");
			yield return www;

			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.Log("Error occured while contacting alraren webservice:" + www.error);
				// Each failure starts a new copy of this coroutine, so the call repeats until one
				// attempt succeeds.
				StartCoroutine(CallAlraren());
			}
			else
			{
				Debug.Log("Contacted alraren webservice. result:" + www.text);
			}
		}

		public static void IntroDone()
		{
			if (OnIntroDone != null)
				OnIntroDone();
		}

		public static void ShowIntro()
		{
            Instance.waitOverlay.SetActive(false);
            // Unregistered users go to the "Intro" scene; registered users get OnIntroDone at
            // once.
            if (!IsRegistered)
                Application.LoadLevel("Intro");
			else
				if (OnIntroDone != null)
					OnIntroDone();
		}
		
		public void ShowMessage(Messages messages)
		{
			if (OnMessage != null)
				OnMessage(messages);
		}
	}
}
