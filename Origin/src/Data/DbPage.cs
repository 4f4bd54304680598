/*
 * Describes one page of a paged query by its row count and page number; the default is 20 rows on
 * page 1.
 */
using System;

namespace Origin.Data {
	public class DbPage : IDbPage {
		private int _PageSize;
		private int _CurrentIndex;

		public DbPage() : this(20, 1) {

		}

		/// <summary>
		/// Zero or negative values throw, so the lowest page is 1. The property setters do not
		/// repeat this check.
		/// </summary>
		public DbPage(int pageSize, int currentIndex) {
			if(pageSize <= 0) {
				throw new ArgumentOutOfRangeException("PageSize");
			}
			if(currentIndex <= 0) {
				throw new ArgumentOutOfRangeException("CurrentIndex");
			}
			PageSize = pageSize;
			CurrentIndex = currentIndex;
		}

		public int PageSize {
			get { return _PageSize; }
			set { _PageSize = value; }
		}

		public int CurrentIndex {
			get { return _CurrentIndex; }
			set { _CurrentIndex = value; }
		}
	}
}
