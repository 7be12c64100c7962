/*
 * Chooses whether conditions are combined with a logical AND or OR.
 */
using System;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration
{
    #region ConditionAppendType

    [Serializable()]
    public enum ConditionAppendType
    {
        And,
        Or
    }
    #endregion
}
