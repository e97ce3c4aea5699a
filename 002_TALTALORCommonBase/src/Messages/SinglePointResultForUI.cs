/*
 * Describes one display row of a single-point result: a named value held both as a number and as
 * text, out-of-range warning and error flags, and summary statistics held as preformatted strings.
 */
using System;

namespace TALTALOR.Common.Base.Messages
{
    /// <summary>
    /// 一般用作单点比较结果界面
    /// </summary>
    public class SinglePointResultForUI
    {
        public string Name = "";

        public double ValueDouble = 0;

        public string Value = "";

        public bool ValueOutOfRangeWarning = false;

        public bool ValueOutOfRangeError = false;

        public string Average = "";

        public string Max = "";

        public string Min = "";

        public string StandardDeviation = "";

        public string StandardDeviationPercent = "";

        public string Range = "";

        public string Uniformity = "";

        public int Length = 12;

    }
}
