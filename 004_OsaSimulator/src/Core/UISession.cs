/*
 * Represents a UI session that adds itself to the device's timeout manager as soon as it is built,
 * with or without an account ID; reading its ID counts as activity and refreshes the last-active
 * time that the timeout check can compare against the limit.
 */
using System;
using OsaSimulator.Utility;


namespace OsaSimulator.Core {
	/// <summary>
	/// A user interface session that is registered with the timeout manager.
	/// </summary>
	public class UISession : ITimeout {
		private string _accountId;
		private bool _autoClear;
		private string _uiSessionId = "";
		private DateTime _lastActive = DateTime.Now;

		public UISession() {
			_uiSessionId = Utils.GetNewIDString("UI");
			Device.TimeoutManager.Add(this);
		}

		public UISession(string accountid) {
			_accountId = accountid;
			_uiSessionId = Utils.GetNewIDString("UI");
			Device.TimeoutManager.Add(this);
		}

		public string AccountId {
			get {
				return _accountId;
			}
			set {
				_accountId = value;
			}
		}

		public string UISessionId {
			get {
				_lastActive = DateTime.Now;
				return _uiSessionId;
			}
		}

		public bool AutoClear {
			get {
				return _autoClear;
			}
			set {
				_autoClear = value;
			}
		}

		public DateTime LastActive {
			get {
				return _lastActive;
			}
		}

		public TimeSpan TimeoutLimit {
			get {
				// The limit is rebuilt from the device config on each read, so a changed
				// UITimeoutSeconds applies to live sessions; for example, 90 gives 00:01:30.
				return new TimeSpan(0, 0, 0, Device.Config.UITimeoutSeconds, 0);
			}
		}

		public void Timeout() {
		}
	}
}
