/*
 * Records one executed database command. It holds the command text, its parameters, update and
 * query counts, a success flag, and start and end times, from which the elapsed time is derived.
 */
using System;

namespace Origin.Data {
	public class DbRecord {
		private string _Type;
		private int _UpdateCount;
		private int _QueryCount;
		private DateTime _StartTime;
		private DateTime _EndTime;
		private bool _Success;
		private string _Command;
		private DbRecordParameter[] _Parameters;

		public DbRecord() {
		}

		public string Type {
			get { return _Type; }
			set { _Type = value; }
		}

		public int UpdateCount {
			get { return _UpdateCount; }
			set { _UpdateCount = value; }
		}

		public int QueryCount {
			get { return _QueryCount; }
			set { _QueryCount = value; }
		}

		public DateTime StartTime {
			get { return _StartTime; }
			set { _StartTime = value; }
		}

		public DateTime EndTime {
			get { return _EndTime; }
			set { _EndTime = value; }
		}

		/// <summary>
		/// The elapsed milliseconds are truncated toward zero by the cast. For example, a start
		/// 1.2509 s before the end gives 1250. An end earlier than the start gives a negative
		/// value, and two unset times give 0.
		/// </summary>
		public int ConsumingTime {
			get {
				return (int) (EndTime - StartTime).TotalMilliseconds;
			}
		}

		public bool Success {
			get { return _Success; }
			set { _Success = value; }
		}

		public string Command {
			get { return _Command; }
			set { _Command = value; }
		}

		public DbRecordParameter[] Parameters {
			get { return _Parameters; }
			set { _Parameters = value; }
		}
	}
}
