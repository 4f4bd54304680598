/*
 * Checks an object by running a validator for each of its public properties and fields that carry
 * an attribute derived from ValidationAttribute. Validate finds those members once per runtime
 * type through GetMembers, wraps each in a ValidationMember, and caches the array in a dictionary
 * keyed by type. The cache is shared by all calls on the instance and guarded by its reader-writer
 * lock, so later calls for the same type reuse the array without reflection.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Origin;
using Origin.Threading;

namespace Origin.Validate
{

    /// <summary>
    /// 验证器
    /// </summary>
    public class Validation : IValidation
    {

        /// <summary>
        /// 同步对象
        /// </summary>
        private ReaderWriterLockSafe synchro;
        /// <summary>
        /// 验证器成员字典
        /// </summary>
        private IDictionary<Type, IValidationMember[]> members;

        /// <summary>
        /// 初始化验证器
        /// </summary>
        public Validation() {
            // The lock and the cache are both created here; the protected setters let a subclass
            // replace them, and Validate uses both without a null check.
            this.Synchro = new ReaderWriterLockSafe();
            this.Members = new Dictionary<Type, IValidationMember[]>();
        }

        /// <summary>
        /// 同步对象
        /// </summary>
        protected ReaderWriterLockSafe Synchro {
            get {
                return this.synchro;
            }
            set {
                this.synchro = value;
            }
        }

        /// <summary>
        /// 验证器成员字典
        /// </summary>
        protected IDictionary<Type, IValidationMember[]> Members {
            get {
                return this.members;
            }
            set {
                this.members = value;
            }
        }

        /// <summary>
        /// 验证
        /// </summary>
        /// <param name="model">模型</param>
        public void Validate(object model) {
            if (model == null) {
                throw new ArgumentNullException("model");
            }
            IValidationMember[] members = null;
            var modelType = model.GetType();
            var synchro = this.Synchro;
            var dict = this.Members;
            // The lookup and the Add sit in one upgradeable section, so two threads that miss the
            // same type cannot both Add it, where Dictionary.Add would throw on the duplicate key.
            synchro.EnterUpgradeableReadLock();
            try {
                if (dict.ContainsKey(modelType)) {
                    members = dict[modelType];
                } else {
                    // Reflection runs while the lock is held; a type with no marked members caches
                    // an empty array, and Validate then does nothing for it.
                    members = GetMembers(model.GetType()).Select(key => new ValidationMember(key)).ToArray();
                    synchro.EnterWriteLock();
                    try {
                        dict.Add(modelType, members);
                    } finally {
                        synchro.ExitWriteLock();
                    }
                }
            } finally {
                synchro.ExitUpgradeableReadLock();
            }
            // Members run outside the lock, with properties before fields, in the order GetMembers
            // returned them.
            foreach (var member in members) {
                member.Validate(model);
            }
        }

        /// <summary>
        /// 获取类型成员
        /// </summary>
        /// <param name="type">类型</param>
        /// <returns>成员数组</returns>
        protected MemberInfo[] GetMembers(Type type) {
            if (type == null) {
                throw new ArgumentNullException("type");
            }
            var properties =
                from key in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                where key.GetCustomAttributes(false).Count(attribute => typeof(ValidationAttribute).IsAssignableFrom(attribute.GetType())) > 0
                select key;
            // GetFields() with no flags returns public fields, static ones included, unlike the
            // instance-only property query above.
            var fields =
                from key in type.GetFields()
                where key.GetCustomAttributes(false).Count(attribute => typeof(ValidationAttribute).IsAssignableFrom(attribute.GetType())) > 0
                select key;
            var members = new List<MemberInfo>();
            members.AddRange(properties);
            members.AddRange(fields);
            return members.ToArray();
        }

    }

}
