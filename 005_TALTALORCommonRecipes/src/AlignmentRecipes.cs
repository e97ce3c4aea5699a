/*
 * Holds the alignment settings of a recipe as plain XML-serializable data. These are values and
 * positions prefixed LLC, a global mark, a test pad, template image paths, and two arrays of child
 * records for screenshot regions and scaled parameters. No method here computes anything.
 * XmlSerializer creates each object with its initializers and then overwrites only the attributes
 * and elements it finds, so the defaults below are what a file without a value yields.
 * AlignmentRecipes derives from BaseBranch and is the root element named Alignment. The other
 * classes are the item types of its arrays or stand alone.
 */
using TALTALOR.Common.Base;
using TALTALOR.Common.Configure;
using System.Xml.Serialization;

namespace TALTALOR.Common.Recipes
{
    /// <summary>
    /// XmlRoot sets the element name when this object is the document root, and XmlType sets the
    /// name used for it as a typed node. Both are part of the file format, so renaming either stops
    /// files written under the old names from loading.
    /// </summary>
    [XmlRoot("Alignment")]
    [XmlType("AlignmentRecipes")]
    public class AlignmentRecipes : BaseBranch
    {
        #region PROPERTY

        /// <summary>
        /// Each scalar below is written as an XML attribute of the given name. Any double or int
        /// attribute missing from the file deserializes to 0.
        /// </summary>
        [XmlAttribute("LLCTemplateAngle")]
        public double LLCTemplateAngle { get; set; }

        [XmlAttribute("LLCPixX")]
        public double LLCPixX { get; set; }
 
        [XmlAttribute("LLCPixY")]
        public double LLCPixY { get; set; }

        [XmlAttribute("LLCdx")]
        public double LLCdx { get; set; }

        [XmlAttribute("LLCdy")]
        public double LLCdy { get; set; }

        [XmlAttribute("LLCWaferCartesianX")]
        public double LLCWaferCartesianX { get; set; }

        [XmlAttribute("LLCWaferCartesianY")]
        public double LLCWaferCartesianY { get; set; }

        [XmlAttribute("LLCWaferPolarR")]
        public double LLCWaferPolarR { get; set; }

        [XmlAttribute("LLCWaferPolarRz")]
        public double LLCWaferPolarRz { get; set; }


        /// <summary>
        /// Stays false unless the XML carries WaferMapTrained="true".
        /// </summary>
        [XmlAttribute("WaferMapTrained")]
        public bool WaferMapTrained { get; set; } = false;


        [XmlAttribute("GlobalMarkWaferCartesianX")]
        public double GlobalMarkWaferCartesianX { get; set; }

        [XmlAttribute("GlobalMarkWaferCartesianY")]
        public double GlobalMarkWaferCartesianY { get; set; }

        /// <summary>
        /// Integer column and row are stored beside the X and Y doubles above, and nothing in this
        /// class derives one from the other.
        /// </summary>
        [XmlAttribute("GlobalMarkWaferCartesianColl")]
        public int GlobalMarkWaferCartesianColl { get; set; }

        [XmlAttribute("GlobalMarkWaferCartesianRow")]
        public int GlobalMarkWaferCartesianRow { get; set; }

        [XmlAttribute("GlobalMarkWaferPolarR")]
        public double GlobalMarkWaferPolarR { get; set; }

        [XmlAttribute("GlobalMarkWaferPolarRz")]
        public double GlobalMarkWaferPolarRz { get; set; }

        /// <summary>
        /// The default joins TemplateImagesDirectory and a file name with no separator inserted, so
        /// the path is valid only if that directory string ends with one. LLCTemplatesPath and
        /// TestTemplatesPath use the same default.
        /// </summary>
        [XmlAttribute("GlobalAlignTemplatesPath")]
        public string GlobalAlignTemplatesPath { get; set; } = Global.TemplateImagesDirectory + "Pic_2018_10_12_114311_block.bmp";

        [XmlAttribute("TestPadWaferCartesianX")]
        public double TestPadWaferCartesianX { get; set; }

        [XmlAttribute("TestPadWaferCartesianY")]
        public double TestPadWaferCartesianY { get; set; }

        [XmlAttribute("TestPadWaferPolarR")]
        public double TestPadWaferPolarR { get; set; }

        [XmlAttribute("TestPadWaferPolarRz")]
        public double TestPadWaferPolarRz { get; set; }

        [XmlAttribute("TestPadWaferFSZ")]
        public double TestPadWaferFSZ { get; set; } = 0;


        [XmlAttribute("LLCTemplatesPath")]
        public string LLCTemplatesPath { get; set; } = Global.TemplateImagesDirectory + "Pic_2018_10_12_114311_block.bmp";

        [XmlAttribute("TestTemplatesPath")]
        public string TestTemplatesPath { get; set; } = Global.TemplateImagesDirectory + "Pic_2018_10_12_114311_block.bmp";


        /// <summary>
        /// These two are public fields, not properties, but XmlSerializer also writes public
        /// fields, so they still appear as attributes like their neighbours.
        /// </summary>
        [XmlAttribute("TestTemplatesWidth")]
        public double TestTemplatesWidth;

        [XmlAttribute("TestTemplatesHeight")]
        public double TestTemplatesHeight;

        [XmlAttribute("TestPointTemplateAngle")]
        public double TestPointTemplateAngle { get; set; }
        /// <summary>
        /// With no XmlAttribute, XmlSerializer writes this as a child element named StartRow rather
        /// than an attribute, and it stays 0 when that element is absent.
        /// </summary>
        public int StartRow { get; set; } = 0;

        #endregion

        [XmlAttribute("DefineLLC")]
        public bool DefineLLC { get; set; } = false;

        /// <summary>
        /// Written as child elements named ScreenshotsTemplates. There is no initializer, so a
        /// newly constructed instance holds null here until something assigns it.
        /// </summary>
        [XmlElement(typeof(ScreenshotsTemplatesRecipes[]), ElementName = "ScreenshotsTemplates")]
        public ScreenshotsTemplatesRecipes[] ScreenshotsTemplates { get; set; }

        /// <summary>
        /// Items of ParameterListTemplatesRecipes are stored under the element name Formula. Like
        /// ScreenshotsTemplates, this starts as null on a new instance.
        /// </summary>
        [XmlElement(typeof(ParameterListTemplatesRecipes[]), ElementName = "Formula")]
        public ParameterListTemplatesRecipes[] Formula { get; set; }
    }

    /// <summary>
    /// One screenshot recognition region: an id, the lower-left corner as doubles, an integer width
    /// and height, a type string, and where the captured image is saved. Nothing has a default, so
    /// strings missing from the XML read as null and numbers as 0.
    /// </summary>
    public class ScreenshotsTemplatesRecipes
    {
        /// <summary>
        /// 截圖辨識設置編號
        /// </summary> 
        [XmlAttribute("Screenshots_id")]
        public string Screenshots_id { get; set; }

        /// <summary>
        /// 截圖辨識區域左下角點X坐標
        /// </summary>
        [XmlAttribute("Screenshots_X")]
        public double Screenshots_X { get; set; }

        /// <summary>
        /// 截圖辨識區域左下角點Y坐標
        /// </summary>
        [XmlAttribute("Screenshots_Y")]
        public double Screenshots_Y { get; set; }

        /// <summary>
        /// 截圖辨識區域的寬度
        /// </summary>
        [XmlAttribute("Screenshots_Width")]
        public int Screenshots_Width { get; set; }

        /// <summary>
        /// 截圖辨識區域的高度
        /// </summary>
        [XmlAttribute("Screenshots_Height")]
        public int Screenshots_Height { get; set; }

        /// <summary>
        /// 截圖類型為始終辨識或只辨識一次
        /// </summary>
        [XmlAttribute("Screenshots_Type")]
        public string Screenshots_Type { get; set; }

        /// <summary>
        /// 截圖區域的图像保存的絕對路徑
        /// </summary>
        [XmlAttribute("ScreenshotsPath")]
        public string ScreenshotsPath { get; set; }

        /// <summary>
        /// 擷取的影像名稱
        /// </summary>
        [XmlAttribute("ScreenshotsName")]
        public string ScreenshotsName { get; set; }

    }

    /// <summary>
    /// A parameter record with a sequence number, factor, offset, write time kept as a string,
    /// name, availability flag as a string, and comment. With no initializers, every value missing
    /// from the XML stays at 0 or null.
    /// </summary>
    public class FormulaTemplatesRecipes
    {
        /// <summary>
        /// 流水號
        /// </summary>
        [XmlAttribute("Sequence")]
        public int Sequence { get; set; }

        /// <summary>
        /// 參數酬乘系數
        /// </summary>
        [XmlAttribute("Factor")]
        public double Factor { get; set; }

        /// <summary>
        /// 參數移除偏置量
        /// </summary>
        [XmlAttribute("Offset")]
        public double Offset { get; set; }

        /// <summary>
        /// 數據寫入時間
        /// </summary>
        [XmlAttribute("DataTime")]
        public string DataTime { get; set; }

        /// <summary>
        /// 參數名稱
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// 是否可用
        /// </summary>
        [XmlAttribute("CanUse")]
        public string CanUse { get; set; }

        /// <summary>
        /// 備註
        /// </summary>
        [XmlAttribute("Comment")]
        public string Comment { get; set; }
    }

    /// <summary>
    /// The entry type of the Formula array in AlignmentRecipes. Its initializers matter on load,
    /// because XmlSerializer leaves alone any attribute it does not find. An element with only Name
    /// set comes back with Factor 1, Offset 0, CanUse "√" and Comment "None".
    /// </summary>
    public class ParameterListTemplatesRecipes
    {
        /// <summary>
        /// 參數類型
        /// </summary>
        [XmlAttribute("Name")]
        public string Name { get; set; }

        /// <summary>
        /// 參數酬乘系數
        /// </summary>
        [XmlAttribute("Factor")]
        public double Factor { get; set; } = 1;

        /// <summary>
        /// 參數移除偏置量
        /// </summary>
        [XmlAttribute("Offset")]
        public double Offset { get; set; } = 0;

        /// <summary>
        /// 是否可用
        /// </summary>
        [XmlAttribute("CanUse")]
        public string CanUse { get; set; } = "√";

        /// <summary>
        /// 备注
        /// </summary>
        [XmlAttribute("Comment")]
        public string Comment { get; set; } = "None";
    }
}
