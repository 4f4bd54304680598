/*
 * Captures a DbParameter's name, DbType, size and value so they can be stored alongside a recorded
 * command.
 */
using System;
using System.Data.Common;
using System.Data;

namespace Origin.Data {
	public class DbRecordParameter {
		private string _Name;
		private DbType _Type;
		private int _Size;
		private object _Value;

		public DbRecordParameter() {
		}

		/// <summary>
		/// Reads the parameter once, so later changes to the parameter are not seen here. A null
		/// argument throws.
		/// </summary>
		public DbRecordParameter(DbParameter parameter) {
			if(parameter == null) {
				throw new ArgumentNullException("parameter");
			}
			Name = parameter.ParameterName;
			Type = parameter.DbType;
			Size = parameter.Size;
			Value = parameter.Value;
			// DBNull becomes null, so readers of Value only need to test for one empty form.
			if(Value == DBNull.Value) {
				Value = null;
			}
		}

		public string Name {
			get { return _Name; }
			set { _Name = value; }
		}

		public DbType Type {
			get { return _Type; }
			set { _Type = value; }
		}

		public int Size {
			get { return _Size; }
			set { _Size = value; }
		}

		public object Value {
			get { return _Value; }
			set { _Value = value; }
		}
	}
}
