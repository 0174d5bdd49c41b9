/*
 * Supplies callers with a new OrgServiceImpl as their IOrgService on every call, regardless of the
 * name argument.
 */
using VALRELIO.Org.Entities;
using VALRELIO.Org.Services;
using VALRELIO.Runtime.Biz.Service;
using VALRELIO.Runtime.Common;
using VALRELIO.Workflow.Common;
using VALRELIO.Workflow.Orgs.Valrelio;

namespace VALRELIO.Workflow.Orgs
{
    public class OrgServiceFactory
    {
        public static IOrgService GetOrgService(string name = "")
        {
            return new OrgServiceImpl();
        }
    }
}
