// Stand-in for the VALRELIO platform: its service factory and its request and session context.
// It is not the maker's code; it holds only what VALRELIO.Workflow.Orgs calls, plus setters for the host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using VALRELIO.Auth.Biz.Fn.Services;
using VALRELIO.Org.Services;

namespace VALRELIO.Runtime.Biz.Service
{
    public static class ServiceFactory
    {
        private static readonly Dictionary<Type, object> _services = new Dictionary<Type, object>
        {
            { typeof(IDeptService), new DeptService() },
            { typeof(IUserRelService), new UserRelService() },
            { typeof(IUserService), new UserService() },
            { typeof(IOrgAPIService), new OrgAPIService() },
            { typeof(IOrgObjectService), new OrgObjectService() },
            { typeof(IRoleGroupService), new RoleGroupService() },
            { typeof(IRoleService), new RoleService() },
            { typeof(IRoleCacheUserService), new RoleCacheUserService() },
            { typeof(IDeptBizTypeService), new DeptBizTypeService() },
            { typeof(IDeptLevelTypeService), new DeptLevelTypeService() },
            { typeof(IAuthAPIService), new AuthAPIService() },
        };

        public static T GetService<T>()
        {
            return (T)_services[typeof(T)];
        }
    }
}

namespace VALRELIO.Runtime.Common.Context
{
    public class SessionContext
    {
        private readonly Dictionary<string, object> _items = new Dictionary<string, object>();

        public string UserID { get; set; }

        public string UserName { get; set; }

        public bool Contains(string name)
        {
            return _items.ContainsKey(name);
        }

        public object this[string name]
        {
            get { return _items.TryGetValue(name, out object value) ? value : null; }
            set { _items[name] = value; }
        }
    }

    public class RequestContext
    {
        private readonly Dictionary<string, object> _data = new Dictionary<string, object>();

        public string ClientLangID { get; set; }

        public CultureInfo ClientCulture { get; set; } = CultureInfo.InvariantCulture;

        public string[] GetDataNames()
        {
            return _data.Keys.ToArray();
        }

        public object GetValue(string name)
        {
            return _data[name];
        }

        public void SetValue(string name, object value)
        {
            _data[name] = value;
        }
    }

    public static class DataContextManager
    {
        public static SessionContext SessionContext { get; set; } = new SessionContext();

        public static RequestContext RequestContext { get; set; } = new RequestContext();
    }
}
