/*
 * Reads and adds the three lookup lists used for seal records: seal types, using departments, and
 * applicant or approver names. Each method creates its own SealDataAccess, so no connection or
 * state is shared between calls. The readers flatten the model arrays into plain name lists. They
 * return null both when the store yields no array and when an exception occurs, after logging it,
 * while an empty array gives an empty list. The adders build one model and pass it on, logging and
 * swallowing any failure, so callers get no signal of it.
 */
using Origin.Threading;
using SealManamer.Helper;
using SqliteData;
using SqliteData.Model;
using System;
using System.Collections.Generic;

namespace SealManamer.DBServer
{
    public class DBServer_Dictionary
    {
        /// <summary>
        /// 获取印章类型列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetSealType()
        {
            try
            {
                List<string> list = new List<string>();
                SealDataAccess access = new SealDataAccess();
                SealModel[] seal = access.GetSeal();
                // A null array is reported as null, while an empty array falls through to return
                // an empty list, so callers must handle both.
                if (seal != null)
                {
                    foreach(SealModel model in seal)
                    {
                        list.Add(model.SealType);
                    }
                    return list;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// 添加印章类型
        /// </summary>
        /// <param name="sealType"></param>
        public static void AddSealType(string sealType)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                SealModel sealModel = new SealModel();
                // Each seal type gets a fresh id from ObjectId.NewId, so adding the same type name
                // twice stores two rows; nothing here checks for duplicates.
                sealModel.SealId = ObjectId.NewId().ToString();
                sealModel.SealType = sealType;
                access.AddSeal(sealModel);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }
        /// <summary>
        /// 获得用章部门列表
        /// </summary>
        /// <returns></returns>
        public static List<string> GetDepartment()
        {
            try
            {
                List<string> list = new List<string>();
                SealDataAccess access = new SealDataAccess();
                SealDepartmentModel[] dep = access.GetDepartment();
                if (dep != null)
                {
                    foreach(SealDepartmentModel model in dep)
                    {
                        list.Add(model.DepartmentName);
                    }
                    return list;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// 添加用章部门
        /// </summary>
        /// <param name="department"></param>
        public static void AddDepartment(string department)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                // Unlike seals and persons, no id is assigned to the department model here, only
                // its name.
                SealDepartmentModel sealDep = new SealDepartmentModel();
                sealDep.DepartmentName = department;
                access.AddDepartment(sealDep);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }
        /// <summary>
        /// 获得申请人和批准人
        /// </summary>
        /// <param name="type">申请人或批准人</param>
        /// <returns></returns>
        public static List<string> GetSealPerson(string type)
        {
            try
            {
                List<string> list = new List<string>();
                SealDataAccess access = new SealDataAccess();
                SealPersonModel[] person = access.GetPerson();
                if (person != null)
                {
                    foreach (SealPersonModel model in person)
                    {
                        // Matching uses string.Equals, so it is exact and case-sensitive; a person
                        // whose PersonType is null throws here, which the catch turns into a null
                        // result for the whole list.
                        if (model.PersonType.Equals(type))
                            list.Add(model.PersonName);
                    }
                    return list;
                }
                return null;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        /// <summary>
        /// 添加申请批准人
        /// </summary>
        /// <param name="type"></param>
        /// <param name="name"></param>
        public static void AddSealPerson(string type, string name)
        {
            try
            {
                SealDataAccess access = new SealDataAccess();
                SealPersonModel person = new SealPersonModel();
                person.PersonId = ObjectId.NewId().ToString();
                person.PersonName = name;
                // The type string is stored as given, so it must match the argument of later
                // GetSealPerson calls exactly to be found.
                person.PersonType = type;
                access.AddPerson(person);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
            }
        }
    }
}
