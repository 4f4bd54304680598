/*
 * Groups the command records of one transaction against a named database. It holds the isolation
 * level, start and end times, the outcome and any exception. Update and query totals are summed
 * from the records on each read, while elapsed time comes from the transaction's own times rather
 * than from its records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Origin.Data {
	public class DbRecordTransaction {
		private bool _ObviousTransaction;
		private IsolationLevel _TransactionLevel;
		private string _DbName;
		private DateTime _StartTime;
		private DateTime _EndTime;
		private ICollection<DbRecord> _Records;
		private bool _Success;
		private Exception _Exception;

		/// <summary>
		/// Starts with an empty record list and ReadCommitted isolation, so records can be added
		/// and counts read at once.
		/// </summary>
		public DbRecordTransaction() {
			Records = new List<DbRecord>();
			TransactionLevel = IsolationLevel.ReadCommitted;
		}

		public bool ObviousTransaction {
			get { return _ObviousTransaction; }
			set { _ObviousTransaction = value; }
		}

		public IsolationLevel TransactionLevel {
			get { return _TransactionLevel; }
			set { _TransactionLevel = value; }
		}

		public string DbName {
			get { return _DbName; }
			set { _DbName = value; }
		}

		/// <summary>
		/// Sums the records on every read; a null or empty list gives 0. For example, records with
		/// 3 and 2 updates give 5. Enumerable.Sum throws OverflowException if the total passes
		/// int.MaxValue.
		/// </summary>
		public int UpdateCount {
			get {
				if(Records == null) {
					return 0;
				}
				return Records.Sum(key => key.UpdateCount);
			}
		}

		public int QueryCount {
			get {
				if(Records == null) {
					return 0;
				}
				return Records.Sum(key => key.QueryCount);
			}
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
		/// Uses the same truncated-millisecond rule as a single record. It is measured from this
		/// object's start and end times and is not the sum of the records' times.
		/// </summary>
		public int ConsumingTime {
			get {
				return (int) (EndTime - StartTime).TotalMilliseconds;
			}
		}

		/// <summary>
		/// The setter accepts null, which both count getters then report as 0.
		/// </summary>
		public ICollection<DbRecord> Records {
			get { return _Records; }
			set { _Records = value; }
		}

		public bool Success {
			get { return _Success; }
			set { _Success = value; }
		}

		public Exception Exception {
			get { return _Exception; }
			set { _Exception = value; }
		}
	}
}
