/*
 * Holds the organisation entries that the workflow passes around, and reads the current user's
 * identity from the session. OrgObject is a plain bag of ID, Name, FullID, FullName, Kind and
 * Code. Its Kind is filled lazily from FullID, and ObjectKind maps that Kind text onto
 * OrgObjectKind. OrgUtils decides on each call whether to ask the org service for the session's
 * ready-made positions or to look the person up by session UserID, depending on whether the
 * session holds a non-null "OrgContext" entry. Most helpers then take element 0 of the returned
 * list, so they expect at least one entry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALRELIO.Workflow.Common;
using VALRELIO.Runtime.Common;
using VALRELIO.Runtime.Common.Context;
using VALRELIO.Org.Entities;

namespace VALRELIO.Workflow.Orgs
{
    public class OrgObject
    {
        private string _id;
        private string _name;
        /// <summary>
        /// Besides backing FullID, this value is the fallback source for Kind.
        /// </summary>
        private string _fullID;
        private string _fullName;
        private string _kind;
        private string _code;

        public string FullID
        {
            get { return _fullID; }
            set { _fullID = value; }
        }

        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; }
        }

        public string ID
        {
            get { return _id; }
            set { _id = value; }
        }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        /// <summary>
        /// Kind is cached: the first read with an empty _kind takes
        /// StringUtils.GetFileSuffix(_fullID) and stores it. Changing FullID afterwards does not
        /// change Kind unless Kind is first set back to null or empty. When both are empty it
        /// returns _kind as is, null or empty.
        /// </summary>
        public string Kind
        {
            get 
            {
                if (string.IsNullOrEmpty(_kind))
                {
                    if (!string.IsNullOrEmpty(_fullID))
                        _kind = StringUtils.GetFileSuffix(_fullID);
                }
                return _kind; 
            }
            set { _kind = value; }
        }

        public string Code
        {
            get { return _code; }
            set { _code = value; }
        }

        /// <summary>
        /// Matches Kind case-insensitively through ToLower, so "D", "d" and "DPT" all give Dept.
        /// Short and long spellings share a result for Dept, Pos, Person, Role and RoleGroup, while
        /// PosGroup accepts only "pg". Any other text, such as the tree descriptors' "ld", "org" or
        /// "pms", gives None, while "pos" and "role" give Pos and Role.
        /// </summary>
        public OrgObjectKind ObjectKind
        {
            get
            {
                if (string.IsNullOrEmpty(Kind))
                    return OrgObjectKind.None;
     
                switch (Kind.ToLower())
                {
                    case "d":
                        return OrgObjectKind.Dept;
                    case "dpt":
                        return OrgObjectKind.Dept;
                    case "p":
                        return OrgObjectKind.Pos;
                    case "pos":
                        return OrgObjectKind.Pos;
                    case "s":
                        return OrgObjectKind.Person;
                    case "ps":
                        return OrgObjectKind.Person;
                    case "r":
                        return OrgObjectKind.Role;
                    case "role":
                        return OrgObjectKind.Role;
                    case "rg":
                        return OrgObjectKind.RoleGroup;
                    case "group":
                        return OrgObjectKind.RoleGroup;
                    case "pg":
                        return OrgObjectKind.PosGroup;
                }

                return OrgObjectKind.None;
                
            }
        }
    }
    /// <summary>
    /// Static helpers that read the current user from DataContextManager.SessionContext and
    /// RequestContext. The methods that need the org service create a new one through
    /// OrgServiceFactory on each call.
    /// </summary>
    public static class OrgUtils
    {
        /// <summary>
        /// 获取当前用户
        /// </summary>
        /// <returns></returns>
        public static OrgObject GetCurrentUser()
        {
            // Takes the first entry of the multi-position list; an empty list makes the List
            // indexer throw ArgumentOutOfRangeException.
            List<OrgObject> list = GetCurrentUsers();
            //这个方法必须返回一个，所以如果主岗位没有那只能取第一个岗位了
            return list[0];
        }

        /// <summary>
        /// 获取当前用户（多岗位的情况）
        /// </summary>
        /// <returns></returns>
        public static List<OrgObject> GetCurrentUsers()
        {
            //如果已经有当前用户的岗位了，那么直接使用这个就够了,否则只能用用户ID去查
            var service = OrgServiceFactory.GetOrgService();
            // A missing key and a present-but-null value are treated alike. Both fall back to a
            // lookup by SessionContext.UserID with false as the second argument.
            if (!DataContextManager.SessionContext.Contains("OrgContext") ||
                DataContextManager.SessionContext["OrgContext"] == null)
            {
                List<OrgObject> list = service.GetPersonByID(DataContextManager.SessionContext.UserID, false);
                return list;
            }
            else
            {
                return service.GetCurrentUsers(); 
            }
        }

        /// <summary>
        /// 获取当前用户（只取主岗位）
        /// </summary>
        /// <returns></returns>
        public static List<OrgObject> GetCurrentMainUsers()
        {
            //如果已经有当前用户的岗位了，那么直接使用这个就够了,否则只能用用户ID去查
            var service = OrgServiceFactory.GetOrgService();
            // Same branch as GetCurrentUsers; the only differences are the true flag on
            // GetPersonByID and the call to service.GetCurrentMainUsers.
            if (!DataContextManager.SessionContext.Contains("OrgContext") ||
                DataContextManager.SessionContext["OrgContext"] == null)
            {
                List<OrgObject> list = service.GetPersonByID(DataContextManager.SessionContext.UserID, true);
                return list;
            }
            else
            {
                return service.GetCurrentMainUsers();
            }
        }

        /// <summary>
        /// Fills the caller's dictionary with every request data value plus language and user
        /// entries. Dictionary.Add throws ArgumentException on a key already present. So context
        /// must not already hold these keys, and the request data must not contain names such as
        /// "lang" or "users".
        /// </summary>
        public static void GetUserContext(Dictionary<string, object> context)
        {
            string[] names = DataContextManager.RequestContext.GetDataNames();
            for (int i = 0; i < names.Length; i++ )
                context.Add(names[i], DataContextManager.RequestContext.GetValue(names[i]));
            context.Add("langID", DataContextManager.RequestContext.ClientLangID);
            context.Add("lang", DataContextManager.RequestContext.ClientCulture.Name);
            // lang2 is the culture name with '-' turned into '_', e.g. "zh-CN" becomes "zh_CN".
            context.Add("lang2", DataContextManager.RequestContext.ClientCulture.Name.Replace('-', '_'));
            // User entries come from the main positions only; users[0] must exist or the indexer
            // throws.
            List<OrgObject> users = GetCurrentMainUsers();
            context.Add("userFID", users[0].FullID);
            context.Add("userFName", users[0].FullName);
            context.Add("users", users);        //登录的时候不应该和岗位有关
        }
        /// <summary>
        /// 获取当前用户(User+Dept)
        /// </summary>
        /// <returns></returns>
        public static string GetUserFID()
        {
            // Reads FullID of the first main position; an empty list throws.
            List<OrgObject> list = GetCurrentMainUsers();
            return list[0].FullID;
        }

        /// <summary>
        /// 获取当前用户完整名称
        /// </summary>
        /// <returns></returns>
        public static string GetUserFName()
        {
            // Same source as GetUserFID, returning FullName instead.
            List<OrgObject> list = GetCurrentMainUsers();
            return list[0].FullName;
        }
        /// <summary>
        /// 获取当前用户ID
        /// </summary>
        /// <returns></returns>
        public static string GetUserID()
        {
            // Unlike the FID and FName helpers, this and GetUserName read straight from the
            // session without any org service call.
            return DataContextManager.SessionContext.UserID;
        }

        /// <summary>
        /// 获取当前用户名称
        /// </summary>
        /// <returns></returns>
        public static string GetUserName()
        {
            return DataContextManager.SessionContext.UserName;
        }

        /// <summary>
        /// 获取当前用户登录的组织单元（部门或岗位），主岗位在前
        /// </summary>
        /// <returns></returns>
        public static OrgUnit[] GetCurrentUserBelonesDept()
        {
            // Casts the raw "OrgContext" session value, the same entry GetCurrentUsers checks. A
            // value of another type makes the cast throw InvalidCastException.
            return (OrgUnit[])DataContextManager.SessionContext["OrgContext"];
        }

        /// <summary>
        /// 获取当前用户的主岗位
        /// </summary>
        /// <returns></returns>
        public static OrgUnit[] GetCurrentUserPrimaryDept()
        {
            // Wraps only element 0 of the session array in a new one-element array; a null or
            // empty array throws.
            return new OrgUnit[] { GetCurrentUserBelonesDept()[0] };
        }

        /// <summary>
        /// Fetches the "mail" property for id through the org service; GetMPhone does the same with
        /// "mphone".
        /// </summary>
        public static string GetMail(string id)
        {
            var service = OrgServiceFactory.GetOrgService();
            return service.GetOrgProperty(id, "mail");
        }
        public static string GetMPhone(string id)
        {
            var service = OrgServiceFactory.GetOrgService();
            return service.GetOrgProperty(id, "mphone");
        }
    }
    
}
