/*
 * Target types for a value conversion: string, integer, double or boolean.
 */
using System;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public enum ChangeTypeEnum
    {
        String,
        Integer,
        Double,
        Boolean
    }
}
