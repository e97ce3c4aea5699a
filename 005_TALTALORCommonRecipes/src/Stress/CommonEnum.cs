namespace TALTALOR.Common.Recipes.Stress
{
    /// <summary>
    ///  Wafer Type
    /// </summary>
    public enum WaferTypeEnum
    {
        /// <summary>
        /// The recipe default is Notch, value 0. Serialized XML stores the member name, so
        /// reordering these members keeps saved recipes readable but changes their integer values.
        /// </summary>
        Notch,
        Flat,
    }

    /// <summary>
    /// Stress scan type
    /// </summary>
    public enum ScanTypeEnum
    {
        Line,
        Circle,
    }

    /// <summary>
    /// PreScan search method
    /// </summary>
    public enum PreScanMatchType
    {
        WaferID,
        LotIDAndWaferID,
        LotIDAndSlotNumber,
        /// <summary>
        /// LotID is the recipe default and the loosest of these matches, using only the lot.
        /// </summary>
        LotID,
    }
    /// <summary>
    /// Measure mode
    /// </summary>
    public enum MeasureModeEnum
    {
        Bow,
        Stress,
    }
    public enum FilmThicknessOptionType
    {
        UserDefine,
        Measure,
    }
}
