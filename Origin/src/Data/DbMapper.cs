/*
 * Maps an object onto an existing target or into a new object of a given type. Each call checks
 * its arguments for null and then delegates to a shared mapping. That mapping is built from four
 * mapper factories: data table, data row, dictionary and class, passed in that order.
 */
using System;
using Origin.Mapper;

namespace Origin.Data {
	public class DbMapper : IDbMapper {
		private IMapping _Provider;

		public DbMapper() {
			Provider = new Origin.Mapper.Mapping(new IMapperFactory[] {
				new DataTableMapperFactory(),
				new DataRowMapperFactory(),
				new DictionaryMapperFactory(),
				new ClassMapperFactory()
			});
		}

		/// <summary>
		/// The setter is protected, so a subclass can replace the mapping that both Map overloads
		/// use.
		/// </summary>
		protected IMapping Provider {
			get { return _Provider; }
			set { _Provider = value; }
		}

		/// <summary>
		/// Both overloads throw ArgumentNullException before delegating, so the mapping never
		/// receives a null source or target.
		/// </summary>
		public virtual object Map(object from, object to) {
			if(from == null) {
				throw new ArgumentNullException("from");
			}
			if(to == null) {
				throw new ArgumentNullException("to");
			}
			return Provider.Map(from, to);
		}

		public virtual object Map(object from, Type toType) {
			if(from == null) {
				throw new ArgumentNullException("from");
			}
			if(toType == null) {
				throw new ArgumentNullException("toType");
			}
			return Provider.Map(from, toType);
		}
	}
}
