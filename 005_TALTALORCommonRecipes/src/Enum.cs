/*
 * Shared enumerations for recipe settings: matching, failure handling, focus, wafer shape, image
 * saving, point and cell display states, measurement units, recipe and measure kinds, and corner
 * positions.
 */
namespace TALTALOR.Common.Recipes
{
    public enum MatchType
    {
        Global,
        Local,

    }

    public enum PRFailureOption
    {
        LogAndContinue,
        SkipCurWafer
    }
    public enum FocusType
    {
        None,
        Manual,
        Coarse,
        Fine,
    }

    public enum WaferType
    {
        Flat,
        Notch
    }


    /// <summary>
    /// 表明保存方式
    /// </summary>
    public enum ImageSaveOption
    {
        Failure,
        None,
        All
    }

    /// <summary>
    /// 关于点的status
    /// </summary>
    public enum MeasurePointStatus
    {
        Show,
        Success,
        Fail,
        Test
    }
    /// <summary>
    /// 记录point的颜色
    /// </summary>
    public enum CellStatus
    {
        Hide,
        Select,
        Show,
        Success,
        Fail,
        Test
    }


    /// <summary>
    /// The first four values equal how many of that unit fit in one millimetre, for example um =
    /// 1000 and nm = 1000000; Percent, Precision and none break that pattern, so their values are
    /// not scale factors.
    /// </summary>
    public enum ParamUnit
    {
        Å = 10000000,
        nm = 1000000,
        um = 1000,
        mm = 1,
        Percent = 200,
        Precision = 2,
        none = 3,
    }
    public enum RecipeType
    {
        Patterned,
        Blanket,
    }

    public enum MeasureType
    {
        Film,
        OCD
    }
    /// <summary>
    /// 点类型
    /// </summary>
    public enum PositionTypeEnum
    {
        LeftBottom,
        LeftTop,
        RightTop,
        RightBottom,
    }
    public enum RecipeTypeEnum
    {
        Film,
        Stress,
    }
}
