/*
 * Chooses thin-film or stress measurement as the process mode.
 */
namespace TALTALOR.Common.Base
{
    /// <summary>
    /// 工程模式
    /// </summary> 
    public enum ProcessMode
    {
        ThinFilmMeasurement,
        StressMeasurement
    }
}
