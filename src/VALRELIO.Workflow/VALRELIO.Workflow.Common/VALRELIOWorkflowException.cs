/*
 * Abstract base for workflow exceptions that keeps an error code and optional parameters, while
 * each subclass supplies a prefix through ErrorCodePrefix. ErrorCode and Message rebuild the
 * combined text on every read.
 */
using System;

namespace VALRELIO.Workflow.Common
{
    /// <summary>
    /// 工作流异常基类，错误码为 前缀 + 编码，如 ORG000009$NOT_FOUND_ORG
    /// </summary>
    public abstract class VALRELIOWorkflowException : Exception
    {
        private readonly string _errorCode;
        private readonly object[] _parameters;

        protected VALRELIOWorkflowException(string errorCode, params object[] parameters)
            : this(null, errorCode, parameters)
        {
        }

        /// <summary>
        /// The raw code goes to the base Exception, but the Message override below is what callers
        /// read, so the prefix appears there.
        /// </summary>
        protected VALRELIOWorkflowException(Exception innerException, string errorCode, params object[] parameters)
            : base(errorCode, innerException)
        {
            _errorCode = errorCode;
            _parameters = parameters;
        }

        protected abstract string ErrorCodePrefix { get; }

        public string ErrorCode
        {
            // With a prefix of "ORG" and a code of "X", this returns "ORGX".
            get { return ErrorCodePrefix + _errorCode; }
        }

        public override string Message
        {
            get
            {
                // A null or empty parameter array gives just ErrorCode; parameters 5 and "a" give
                // ErrorCode + ": 5, a".
                if (_parameters == null || _parameters.Length == 0)
                    return ErrorCode;
                return ErrorCode + ": " + string.Join(", ", _parameters);
            }
        }
    }
}
