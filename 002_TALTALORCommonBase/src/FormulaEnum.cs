/*
 * Lists the value slots of a film-thickness result: GOF, MSE and twenty numbered thickness values,
 * in that order.
 */
namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 膜厚测量值系号
    /// </summary>
    public enum FormulaEnum
    {
        GOF,
        MSE,
        Thickness1,
        Thickness2,
        Thickness3,
        Thickness4,
        Thickness5,
        Thickness6,
        Thickness7,
        Thickness8,
        Thickness9,
        Thickness10,
        Thickness11,
        Thickness12,
        Thickness13,
        Thickness14,
        Thickness15,
        Thickness16,
        Thickness17,
        Thickness18,
        Thickness19,
        Thickness20,
        /// <summary>
        /// Values run from GOF = 0, MSE = 1 and Thickness1 = 2 up to Thickness20 = 21, so Max = 22
        /// equals the number of entries before it.
        /// </summary>
        Max
    };
}
