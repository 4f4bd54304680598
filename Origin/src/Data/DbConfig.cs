/*
 * Holds the settings for one named database as plain serializable properties: its type, command
 * timeout, listeners, provider and connection string. No setter checks its input, so null, empty
 * or negative values are stored as given.
 */
using System;

namespace Origin.Data {
	[Serializable]
	public class DbConfig {
		private string _Name;
		private string _Type;
		private int _CommandTimeout;
		private string _Listeners;
		private string _Provider;
		private string _ConnectionString;

		public string Name {
			get { return _Name; }
			set { _Name = value; }
		}

		public string Type {
			get { return _Type; }
			set { _Type = value; }
		}

		/// <summary>
		/// No unit or range is enforced here; zero or negative values are kept unchanged.
		/// </summary>
		public int CommandTimeout {
			get { return _CommandTimeout; }
			set { _CommandTimeout = value; }
		}

		public string Listeners {
			get { return _Listeners; }
			set { _Listeners = value; }
		}

		public string Provider {
			get { return _Provider; }
			set { _Provider = value; }
		}

		public string ConnectionString {
			get { return _ConnectionString; }
			set { _ConnectionString = value; }
		}
	}
}
