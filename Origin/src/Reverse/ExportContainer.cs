/*
 * Keeps export descriptors in a two-level lookup, first by contract type and then by contract
 * name, with names compared case-insensitively. Adding a descriptor whose type and name already
 * exist replaces the old one, so the last registration wins. Removing the last name under a type
 * also drops that type's entry. Through these methods a type is therefore present only while it
 * holds at least one descriptor, and Count counts contract types rather than descriptors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Origin.Reverse
{
    public class ExportContainer : IExportContainer
    {
        public ExportContainer()
        {
            this.Container = new Dictionary<Type, IDictionary<string, IExportDescriptor>>();
        }

        /// <summary>
        /// Virtual, so a subclass can supply another dictionary; every member below reads and
        /// writes through this property.
        /// </summary>
        protected virtual IDictionary<Type, IDictionary<string, IExportDescriptor>> Container { get; set; }

        public virtual void Add(params IExportDescriptor[] exports)
        {
            // An empty array is rejected the same way as null, so a call always adds at least one
            // descriptor.
            if (exports == null || exports.Length == 0) throw new ArgumentNullException("exports");
            foreach (IExportDescriptor export in exports)
            {
                IDictionary<string, IExportDescriptor> data = null;
                if (this.Container.ContainsKey(export.ContractType))
                {
                    data = this.Container[export.ContractType];
                }
                else
                {
                    // Each contract type gets its own name table, where "Default" and "default"
                    // are the same slot.
                    data = new Dictionary<string, IExportDescriptor>(StringComparer.OrdinalIgnoreCase);
                    this.Container.Add(export.ContractType, data);
                }
                // A duplicate name is replaced instead of making Add throw, so re-registering a
                // name silently swaps its descriptor.
                if (data.ContainsKey(export.ContractName))
                {
                    data.Remove(export.ContractName);
                }
                data.Add(export.ContractName, export);
            }
        }

        public virtual IExportDescriptor[] GetValue(Type contractType)
        {
            if (contractType == null) throw new ArgumentNullException("contractType");

            if (this.Container.ContainsKey(contractType))
            {
                // Gives a new array of that type's descriptors, or null rather than an empty array
                // when the type is unknown; callers test for null.
                return this.Container[contractType].Values.ToArray();
            }
            return null;
        }

        public virtual IExportDescriptor GetValue(string contractName, Type contractType)
        {
            if (String.IsNullOrWhiteSpace(contractName)) throw new ArgumentNullException("contractName");
            if (contractType == null) throw new ArgumentNullException("contractType");

            if (this.Container.ContainsKey(contractType) && this.Container[contractType].ContainsKey(contractName))
            {
                return this.Container[contractType][contractName];
            }
            return null;
        }

        public virtual bool Contains(Type type)
        {
            if (type == null) throw new ArgumentNullException("type");

            return this.Container.ContainsKey(type);
        }

        public virtual void Remove(Type contractType)
        {
            if (contractType == null) throw new ArgumentNullException("contractType");

            this.Container.Remove(contractType);
        }

        public virtual void Remove(string contractName, Type contractType)
        {
            if (String.IsNullOrWhiteSpace(contractName)) throw new ArgumentNullException("contractName");
            if (contractType == null) throw new ArgumentNullException("contractType");

            if (this.Container.ContainsKey(contractType) && this.Container[contractType].ContainsKey(contractName))
            {
                this.Container[contractType].Remove(contractName);
                // Drop the emptied type so Contains(Type) and GetValue(Type) stop reporting it.
                if (this.Container[contractType].Count == 0)
                {
                    this.Container.Remove(contractType);
                }
            }
        }

        public virtual void Clear()
        {
            this.Container.Clear();
        }

        public virtual int Count
        {
            // Two names registered under one contract type count as 1.
            get { return this.Container.Count; }
        }
    }
}
