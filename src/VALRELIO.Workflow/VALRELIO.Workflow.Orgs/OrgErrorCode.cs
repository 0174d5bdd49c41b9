/*
 * Holds the error codes for org lookups, each a six-digit number and an upper-case name joined by
 * a dollar sign, so that each code is a distinct string.
 */
namespace VALRELIO.Workflow.Orgs
{
    public static class OrgErrorCode
    {
        public const string UNKNOW_VALUE_KIND = "000001$UNKNOW_VALUE_KIND";
        public const string NOT_FOUND_PARENT_IN_LEAVE = "000002$NOT_FOUND_PARENT_IN_LEAVE";
        public const string NOT_FOUND_PARENT_IN_KIND = "000003$NOT_FOUND_PARENT_IN_KIND";
        public const string UNKNOW_RELATION_KIND = "000004$UNKNOW_RELATION_KIND";
        public const string NOT_FOUND_RELATION = "000005$NOT_FOUND_RELATION";
        public const string NOT_FOUND_PERSON = "000006$NOT_FOUND_PERSON";
        public const string REQUEST_CONTEXT_MUST_INIT = "000007$REQUEST_CONTEXT_MUST_INIT";
        /// <summary>
        /// Shares the name part with NOT_FOUND_PERSON but not the number, so the two full strings
        /// still differ.
        /// </summary>
        public const string NOT_FOUND_PERSON2 = "000008$NOT_FOUND_PERSON";
        public const string NOT_FOUND_ORG = "000009$NOT_FOUND_ORG";
    }
}
