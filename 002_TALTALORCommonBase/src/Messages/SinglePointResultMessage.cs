/*
 * Carries one point's measurement result: a string dictionary for later steps, display rows,
 * optional stress spectrum data, the point sequence and the completion percentage for the wafer.
 * CompletionPercentage stores the raw value and rounds it to four decimals on every read, so
 * 12.345678 reads back as 12.3457. GetValueWithParamName looks up a value by name in the display
 * rows, not in the dictionary.
 */
using System;
using System.Collections.Generic;

namespace TALTALOR.Common.Base.Messages
{
    /// <summary>
    /// 单点结果
    /// </summary>
    public class SinglePointResultMessage : BaseMessage
    {
        /// <summary>
        /// 应力测量使用光谱数据
        /// </summary>
        public SinglePointSpectrumMessage SpectrumData;
        /// <summary>
        /// 单点测量结果
        /// </summary>
        private Dictionary<string, string> singlePointResult = new Dictionary<string, string>();
        /// <summary>
        /// 给后继流程提供的数据
        /// </summary>
        public Dictionary<string, string> SinglePointResult { get => singlePointResult; set => singlePointResult = value; }
        /// <summary>
        /// 给界面显示用的数据
        /// </summary>

        public List<SinglePointResultForUI> ResultForUI = new List<SinglePointResultForUI>();

        public string PointSeq = "";
        /// <summary>
        /// 当前圆片完成百分比
        /// </summary>
        private double completionPercentage = 0;
        /// <summary>
        /// 当前圆片完成百分比
        /// </summary>
        public double CompletionPercentage { get => Math.Round(completionPercentage,4); set => completionPercentage = value; }

        /// <summary>
        /// 通过膜厚结果名称找数据
        /// </summary>
        public string GetValueWithParamName(string paramName)
        {
            // "0" is returned both for an empty name and when no row matches, so a missing value
            // looks the same as a real zero.
            string ret = "0";
            if (string.IsNullOrEmpty(paramName))
            {
                return ret;
            }
            foreach (var item in ResultForUI)
            {
                // The comparison is ordinal and case-sensitive, and the first matching row wins.
                if (item.Name.Equals(paramName))
                {
                    return item.Value;
                }
            }
            return ret;
        }

        /// <summary>
        /// 通过膜厚结果名称设数据
        /// </summary>
        public void SetValueWithParamName(string paramName)
        {
            if (string.IsNullOrEmpty(paramName))
            {
                return;
            }
            foreach (var item in ResultForUI)
            {
                if (item.Name.Equals(paramName))
                {
                    break;
                }
            }
        }

    }
}
