/*
 * Lists the kinds of org object, with None first so it is the default value.
 */
namespace VALRELIO.Workflow.Orgs
{
    public enum OrgObjectKind
    {
        None, Dept, Pos, PosGroup, Person, Role, RoleGroup
    }
}
