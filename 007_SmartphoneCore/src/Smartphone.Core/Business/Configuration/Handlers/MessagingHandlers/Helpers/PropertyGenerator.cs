/*
 * Holds integer arithmetic, type conversion, check-digit, CRC and concatenation generators, each
 * computing a value from properties read through an EvaluationContext. Most choose their source
 * with context.GetSourceForItem, where a boolean flag selects whether the current item is used.
 * The arithmetic and conversion paths report a missing or unparsable input by returning null
 * rather than throwing. MultipleCalculationPropertyGenerator chains CalculationItem steps using
 * the operation enum nested in CalculatedPropertyGenerator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Smartphone.Core.Business.Configuration.Handlers.PropertyHandlers;
using Smartphone.Core.Business.Configuration.Validators.CheckDigits;
using Smartphone.Core.Business.DynamicForms;
using Smartphone.Core.Framework;

namespace Smartphone.Core.Business.Configuration.Handlers.MessagingHandlers.Helpers
{
    public class CalculatedPropertyGenerator : PropertyGenerator
    {
        public string FirstProperty { get; set; }
        public string SecondProperty { get; set; }
        public int? SecondPropertyConst { get; set; }
        public bool UseCurrentItemForFirstProperty { get; set; }
        public bool UseCurrentItemForSecondProperty { get; set; }
        public CalculationOperation Operation { get; set; }
        public bool ResetNullsToZero { get; set; }

        /// <summary>
        /// Both operands are parsed with int.TryParse on their string form, and SecondPropertyConst
        /// replaces the second lookup whenever it has a value. Example: first "7" with constant 2
        /// gives 9 for Add, 3 for Divide (integer truncation) and 1 for Modulus. Text such as "2.5"
        /// fails parsing and yields null, as does dividing or taking a modulus by zero.
        /// </summary>
        public override object GetValue(EvaluationContext context)
        {
            var sourceFirst = context.GetSourceForItem(null, UseCurrentItemForFirstProperty);
            var sourceSecond = context.GetSourceForItem(null, UseCurrentItemForSecondProperty);

            var firstProp = context.GetProperty(this.FirstProperty, sourceFirst);
            var secondProp = SecondPropertyConst ?? context.GetProperty(this.SecondProperty, sourceSecond);

            // Without ResetNullsToZero, one missing operand makes the whole result null.
            if (firstProp == null && ResetNullsToZero)
            {
                firstProp = "0";
            }
            if (secondProp == null && ResetNullsToZero)
            {
                secondProp = "0";
            }

            if (firstProp != null && secondProp != null)
            {
                var firstDecimal = 0;
                var secondDecimal = 0;

                if (int.TryParse(firstProp.ToString(), out firstDecimal) && int.TryParse(secondProp.ToString(), out secondDecimal))
                {
                    switch (Operation)
                    {
                        case CalculationOperation.Add:
                            return firstDecimal + secondDecimal;
                        case CalculationOperation.Subtract:
                            return firstDecimal - secondDecimal;
                        case CalculationOperation.Multiply:
                            return firstDecimal * secondDecimal;
                        case CalculationOperation.Divide:
                            return secondDecimal == 0 ? (object)null : firstDecimal / secondDecimal;
                        case CalculationOperation.Modulus:
                            return secondDecimal == 0 ? (object)null : firstDecimal % secondDecimal;
                    }
                }
            }

            return null;
        }

        public enum CalculationOperation
        {
            Add,
            Subtract,
            Multiply,
            Divide,
            Modulus
        }
    }

    public class MultipleCalculationPropertyGenerator
    {
        public string FirstProperty { get; set; }
        public bool UseCurrentItemForFirstProperty { get; set; }
        public List<CalculationItem> Operations { get; set; }

        /// <summary>
        /// Folds the operations left to right over the first value with no operator precedence.
        /// Example: 10, then Add 5, Divide by 0, Multiply 2 gives 15, skips the division, and ends
        /// at 30. A missing first value counts as 0, while an unparsable one returns null. A null
        /// Operations list returns null, and an empty list returns the first value.
        /// </summary>
        public object GetValue(EvaluationContext context, EvaluationContextSource? source)
        {
            if (Operations == null)
            {
                return null;
            }

            var firstSource = context.GetSourceForItem(source, UseCurrentItemForFirstProperty);

            object firstProp = context.GetProperty(this.FirstProperty, firstSource);

            int intFirstProp;
            if (firstProp == null)
            {
                intFirstProp = 0;
            }
            else if (!int.TryParse(firstProp.ToString(), out intFirstProp))
            {
                return null;
            }

            foreach (var operation in this.Operations)
            {
                var secondSource = context.GetSourceForItem(source, operation.UseCurrentItemForSecondProperty);

                var secondProp = operation.SecondPropertyConst ?? context.GetProperty(operation.SecondProperty, secondSource);

                int intSecondProp;
                // Steps whose second operand is missing or not an integer are skipped and leave
                // the running total unchanged.
                if (secondProp == null || !int.TryParse(secondProp.ToString(), out intSecondProp))
                {
                    continue;
                }

                switch (operation.Operation)
                {
                    case CalculatedPropertyGenerator.CalculationOperation.Add:
                        intFirstProp += intSecondProp;
                        break;
                    case CalculatedPropertyGenerator.CalculationOperation.Subtract:
                        intFirstProp -= intSecondProp;
                        break;
                    case CalculatedPropertyGenerator.CalculationOperation.Multiply:
                        intFirstProp *= intSecondProp;
                        break;
                    case CalculatedPropertyGenerator.CalculationOperation.Divide:
                        if (intSecondProp != 0)
                        {
                            intFirstProp /= intSecondProp;
                        }
                        break;
                    case CalculatedPropertyGenerator.CalculationOperation.Modulus:
                        if (intSecondProp != 0)
                        {
                            intFirstProp %= intSecondProp;
                        }
                        break;

                }
            }

            return intFirstProp;
        }
    }

    /// <summary>
    /// Describes one step of MultipleCalculationPropertyGenerator: the second operand, read from a
    /// property or a constant, and the operation applied to the running total.
    /// </summary>
    public class CalculationItem
    {
        public string SecondProperty { get; set; }
        public int? SecondPropertyConst { get; set; }
        public bool UseCurrentItemForSecondProperty { get; set; }
        public CalculatedPropertyGenerator.CalculationOperation Operation { get; set; }
    }

    public class ChangeTypePropertyGenerator : PropertyGenerator
    {
        public string PropertyName { get; set; }
        public ChangeTypeEnum DesiredType { get; set; }
        public bool UseCurrentItem { get; set; }

        /// <summary>
        /// Converts the property's string form into DesiredType and returns null when parsing fails
        /// or the type is not handled. Integer first tries int and then double, truncating toward
        /// zero, so "12.9" gives 12 and "-3.7" gives -3. Double parsing follows the current
        /// culture's number format. Boolean accepts "true" or "false" in any case but not "1".
        /// </summary>
        public override object GetValue(EvaluationContext context)
        {
            var source = context.GetSourceForItem(null, UseCurrentItem);
            var prop = context.GetProperty(this.PropertyName, source);

            if (prop == null)
            {
                return null;
            }

            var strProp = prop.ToString();

            switch (this.DesiredType)
            {
                case ChangeTypeEnum.String:
                    return strProp;
                case ChangeTypeEnum.Integer:
                    int intVal;
                    if (int.TryParse(strProp, out intVal))
                    {
                        return intVal;
                    }
                    double doubVal;
                    if (double.TryParse(strProp, out doubVal))
                    {
                        return  (int)doubVal;
                    }
                    break;
                case ChangeTypeEnum.Double:
                    double dbVal;
                    if (double.TryParse(strProp, out dbVal))
                    {
                        return dbVal;
                    }
                    break;
                case ChangeTypeEnum.Boolean:
                    bool boolVal;
                    if (bool.TryParse(strProp, out boolVal))
                    {
                        return boolVal;
                    }
                    break;
            }
            
            return null;
        }
    }


    public class CheckDigitPropertyGenerator : PropertyGenerator
    {
        public BarcodeMaskCheckDigitType CheckDigitType { get; set; }
        public string SourceProperty { get; set; }
        public bool UseCurrentItem { get; set; }

        /// <summary>
        /// Fetches ICheckDigitFactory from ServiceRegistry on every call. A missing source value
        /// returns null, while a missing factory or no algorithm for CheckDigitType returns
        /// string.Empty, so callers can tell the two apart.
        /// </summary>
        public override object GetValue(EvaluationContext context)
        {
            var source = context.GetSourceForItem(null, UseCurrentItem);

            var prop = context.GetProperty(this.SourceProperty, source);

            if (prop == null)
            {
                return null;
            }

            ICheckDigitFactory factory = ServiceRegistry.RequestService<ICheckDigitFactory>();

            if (factory != null)
            {
                var algo = factory.GetAlgorithm(CheckDigitType);

                if (algo !=null)
                {
                    return algo.GetCheckDigit(prop.ToString());
                }
            }

            return string.Empty;
        }
    }

    public class LansaraCcitPropertyGenerator : PropertyGenerator
    {
        public string SourceProperty { get; set; }
        public bool UseCurrentItem { get; set; }
        public bool ContainsLansara { get; set; }

        public override object GetValue(EvaluationContext context)
        {
            var source = context.GetSourceForItem(null, UseCurrentItem);
            var prop = context.GetProperty(this.SourceProperty, source);

            if (prop == null)
            {
                return null;
            }

            // Drops the last four characters before hashing; a value shorter than four characters
            // makes Substring throw ArgumentOutOfRangeException.
            if (ContainsLansara)
            {
                var str = prop.ToString();
                prop = str.Substring(0, str.Length - 4);
            }

            return this.CalcLANSARA16(prop.ToString());
        }

        /// <summary>
        /// Computes a 16-bit CRC over the UTF-8 bytes, starting at 0xFFFF. Each byte is XORed into
        /// the high byte, followed by eight left shifts that XOR in 0x1021 whenever the top bit was
        /// set. The ushort casts keep the register at 16 bits, and the result is four uppercase hex
        /// digits.
        /// </summary>
        public string CalcLANSARA16(string strInput)
        {
            ushort result = 0xffff;
            byte[] buffer = Encoding.UTF8.GetBytes(strInput);
            for (int i = 0; i < buffer.Length; i++)
            {
                result ^= (ushort) (buffer[i] << 8);

                for (int j = 0; j < 8; j++)
                {
                    if ((result & 0x8000) > 0)
                    {
                        result = (ushort) ((result << 1) ^ 0x1021);
                    }
                    else
                    {
                        result = (ushort) (result << 1);
                    }
                }
            }

            return result.ToString("X4");
        }
    }

    public class ConcatenatedPropertyGenerator : PropertyGenerator{
        public ValueConcatenator Concatenator { get; set; }

        /// <summary>
        /// Delegates entirely to Concatenator, which must be set before GetValue is called.
        /// </summary>
        public override object GetValue(EvaluationContext context)
        {
            return this.Concatenator.GetValue(context);
        }
    }

    public class ConcatenationGenerator : PropertyGenerator
    {
        public List<IPropertyGenerator> Generators { get; set; }
        public bool UseCurrentItem { get; set; }
        /// <summary>
        /// Appends each generator's value in list order through its ToString and skips null values.
        /// All-null or no generators therefore give an empty string, not null. Every generator gets
        /// the same source, picked from UseCurrentItem.
        /// </summary>
        public override object GetValue(EvaluationContext context)
        {
            var sb = new StringBuilder();

            foreach (var gen in Generators)
            {
                var source = context.GetSourceForItem(null, UseCurrentItem);
                var val = context.GetValue(gen, null, source);
                if (val != null)
                {
                    sb.Append(val);
                }
            }

            return sb.ToString();
        }
    }
}
