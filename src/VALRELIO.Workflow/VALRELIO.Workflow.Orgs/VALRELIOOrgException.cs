/*
 * Workflow exception for the Orgs namespace: each constructor hands its error code, optional
 * parameters and optional inner exception straight to the base class, and the ErrorCodePrefix
 * override supplies a fixed prefix.
 */
using System;
using VALRELIO.Workflow.Common;

namespace VALRELIO.Workflow.Orgs
{
    public class VALRELIOOrgException : VALRELIOWorkflowException
    {
        /// <summary>
        /// Passes null, not an empty array, when no parameters are given.
        /// </summary>
        public VALRELIOOrgException(string errorCode)
            : base(errorCode, null)
        {
        }

        public VALRELIOOrgException(string errorCode, params object[] parameters)
            : base(errorCode, parameters)
        {
        }

        public VALRELIOOrgException(Exception innerException, string errorCode)
            : base(innerException, errorCode, null)
        {
        }

        public VALRELIOOrgException(Exception innerException, string errorCode, params object[] parameters)
            : base(innerException, errorCode, parameters)
        {
        }

        protected override string ErrorCodePrefix
        {
            get { return PREFIX; }
        }

        /// <summary>
        /// The value returned by ErrorCodePrefix.
        /// </summary>
        private const string PREFIX = "ORG";
    }
}
