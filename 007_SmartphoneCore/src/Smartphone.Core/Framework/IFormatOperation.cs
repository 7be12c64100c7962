/*
 * Turns an EvaluationContext into IPrintOperation items, the sequence type that
 * IGenericPdfProvider.GeneratePdf accepts.
 */
using Smartphone.Core.Business.DynamicForms;
using System.Collections.Generic;

namespace Smartphone.Core.Framework
{
    public interface IFormatOperation
    {
        IEnumerable<IPrintOperation> GeneratePrintOperations(EvaluationContext context);
    }
}
