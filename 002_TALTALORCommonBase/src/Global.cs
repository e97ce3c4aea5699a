/*
 * Holds the machine's shared configuration state. ComponetList mirrors the XML file, and
 * ComponentInfo.GetMessageFromXML pulls one named component from a metro unit or from the
 * top-level list and copies it into the ComponentInfo it is called on. Global.ComponentsConfig is
 * the ComponentsInfo tree for the whole program, and Global.MetroUnitUseNow selects which of its
 * two metro units is current. MachineConstant reads and writes single configuration parameters.
 * Global's folder paths are fixed once, when the class is first touched, from the process's
 * current directory.
 */
using System;
using System.Collections.Generic;
using System.Security.Permissions;
using Cimetrix.CimControlFramework.Data;
using Cimetrix.CimControlFramework.Alarms;
using Cimetrix.CimControlFramework.Configuration;
using Cimetrix.Library;

namespace TALTALOR.Common.Base
{
    /// <summary>
    /// Aggregates the configuration of every machine part; Global.ComponentsConfig holds the one
    /// instance the program reads. MachineSeries starts as Undefined.
    /// </summary>
    public class ComponentsInfo
    {
        public MetroUnitInfo MetroUnitA = new MetroUnitInfo();
        public MetroUnitInfo MetroUnitB = new MetroUnitInfo();
        public EnvironmentInfo Environment = new EnvironmentInfo();
        public LaserSweeperInfo LaserSweeper = new LaserSweeperInfo();
        public OperationConsoleInfo OperationConsole = new OperationConsoleInfo();
        public PlatformInfo PlatForm = new PlatformInfo();
        public LightTowerInfo LightTower = new LightTowerInfo();
        public StageInfo Stage = new StageInfo();
        public EfemInfo Efem = new EfemInfo();
        public BasicMessage BasicMessage = new BasicMessage();
        public MachineSeries MachineSeries = MachineSeries.Undefined;

    }
    /// <summary>
    /// Holds machine-level settings. The LP1 to LP4 fields give one slot per load port, and both
    /// function flags start enabled.
    /// </summary>
    public class BasicMessage
    {
        public int MetroUnitCount = 0;
        public int LoadPortNumber;
        public List<int> WaferDiameterSupport = new List<int>();
        public int LP1WaferSize;
        public int LP2WaferSize;
        public int LP3WaferSize;
        public int LP4WaferSize;


        public string LP1CassteType = "";
        public string LP2CassteType = "";
        public string LP3CassteType = "";
        public string LP4CassteType = "";
        public string MachineName = "";
        public string MachineModel = "";
        public string MachinePNCode = "";
        public string MachineID = "";
        public bool StressFunctionEnable = true;
        public bool OCDFunctionEnable = true;
    }
    /// <summary>
    /// Common data of one configured part, filled from the XML component list by GetMessageFromXML;
    /// Exist tells whether hardware was found.
    /// </summary>
    public class ComponentInfo
    {
        public bool Exist = false;
        public bool LaserSweeperUse;
        public bool PinHole;
        public Dictionary<string, string> Parameter = new Dictionary<string, string>();
        public string Name = "";
        public string Type = "";
        public string ClassReal = "";
        public string ClassSim = "";
        public string PNCode = "";
        public string Using = "";
        public string Model = "";
        /// <summary>
        /// Returns the named parameter, or an empty string when it is absent. The lookup is
        /// case-sensitive, since the dictionary uses the default comparer.
        /// </summary>
        public string GetParameter(string name)
        {
            if (Parameter.ContainsKey(name))
            {
                return Parameter[name];
            }
            else
            {
                return "";
            }
        }
        /// <summary>
        /// Looks the named component up inside unit when that unit exists, otherwise in xmlList's
        /// top-level Components, then overwrites every field of this object with the converted
        /// result. This keeps the object's identity, so references to it held elsewhere see the
        /// update. The lookup's return value is not checked. When the conversion finds no hardware,
        /// Exist becomes false and the other fields fall back to their defaults: empty strings, an
        /// empty Parameter dictionary and false flags.
        /// </summary>
        public void GetMessageFromXML(ComponetList xmlList,MetroUnit unit,string name)
        {
            ComponentInfo info = new ComponentInfo();
            Component component = new Component();
            if (unit.Exist)
            {
                unit.GetComponentsByName(name, ref component);
                info = HardWareTransformToComponentInfo(component, unit);
            }
            else
            {
                xmlList.GetComponentsByName(name, ref component);
                info = HardWareTransformToComponentInfo(component, unit);
            }
            Exist = info.Exist;
            Parameter = info.Parameter;
            Name = info.Name;
            Type = info.Type;
            LaserSweeperUse = info.LaserSweeperUse;
            PinHole = info.PinHole;
            ClassReal = info.ClassReal;
            ClassSim = info.ClassSim;
            PNCode = info.PNCode;
            Using = info.Using;
            Model= info.Model;
        }
        /// <summary>
        /// Builds a fresh ComponentInfo from the component's first hardware entry. ClassReal and
        /// ClassSim come from the first product, so Products must be non-empty whenever hardware
        /// exists. Type, LaserSweeperUse and PinHole are filled only for an existing unit and
        /// otherwise stay empty or false.
        /// </summary>
        private ComponentInfo HardWareTransformToComponentInfo(Component vComponent, MetroUnit unit)
        {
            ComponentInfo info = new ComponentInfo();
            HardWare hardWare = new HardWare();
            if (vComponent.GetFirstHardWare(ref hardWare))
            {
                info.ClassReal = vComponent.Products[0].ClassReal;
                info.ClassSim = vComponent.Products[0].ClassSim;
                info.Name = hardWare.Name;
                info.PNCode = hardWare.PNCode;
                info.Using = hardWare.Using;
                info.Model = hardWare.Model;
                info.Parameter = hardWare.Params;
                info.Exist = true;
                if (unit.Exist)
                {
                    info.Type = unit.Type;
                    info.LaserSweeperUse = unit.LaserSwepper;
                    info.PinHole = unit.PinHole;
                }
            }
            else
            {
                info.Exist = false;
            }
            return info;
        }
    }
    public class CCDInfo : ComponentInfo
    {
        public string CameraName = "";

        public int ImageReverseX = 1;

        public int ImageReverseY = 1;

        public int ImageHalfWidth = 1;

        public int ImageHalfHeight = 1;

        public double Magnification = 1;

        public double PixelSize = 1;

        public double MagnificationError = 1;

        public double Gauge = 400;

        public double CCDRotation = 0;

        public double CCDCenterX = 0;

        public double CCDCenterY = 0;

        /// <summary>
        /// ImageHandle.AddLightSpot uses LightSpotX and LightSpotY as the spot center in image
        /// pixels. It divides the width and height by 1000 and converts them to pixels with
        /// PixelSize and Magnification.
        /// </summary>
        public double LightSpotX = 0;

        public double LightSpotY = 0;

        public double LightSpotWidth = 0;

        public double LightSpotHeight = 0;

        public double ExposureTimeAlignment = 1;

        public double ExposureTimeFindCOW = 1;

        public double ExposureTimeFindSESpot = 1;

        public double ExposureTimeFindNotch = 1;

        public double ExposureTimeFindFlat = 1;
    }
    public class LaserSweeperInfo : ComponentInfo
    {
    }
    public class OperationConsoleInfo : ComponentInfo
    {
    }
    public class LightTowerInfo: ComponentInfo
    {
    }
    public class LightSourceInfo : ComponentInfo
    {
    }
    public class FSInfo : ComponentInfo
    {
        public double SEFocusPlane;
        public double SRFocusPlane;
        public double SWEFocusPlane;
        public double Offset;
        public string ConnentStr = "";
        public int ChanelNo = 1;
    }
    public class EnvironmentInfo:ComponentInfo
    {
        public double StandardTemperature;
        public double WarningWindow;
        public double ErrorWindow;
        public bool UseTemperatureSensor = false;
        public bool UseOmronPLC = false;
        public bool UseSiemensPLC = false;
    }

    public class IlluminationInfo : ComponentInfo
    {
        public string ConnentStr = "";
        public int IlluminationVISChannel = 1;
        public int IlluminationVISDefaultValue = 1;
        public bool IlluminationVISIsOpen = false;
        public int IlluminationIRChannel = 1;
        public int IlluminationIRDefaultValue = 1;
        public bool IlluminationIRIsOpen = false;
    }
    public class EfemInfo : ComponentInfo
    {
        public int LoadPortCount = 0;
        public bool Support3Inch = false;
        public bool Support4Inch = false;
        public bool Support6Inch = false;
        public bool Support8Inch = false;
        public bool Support12Inch = false;
    }
    public class MetroUnitInfo : ComponentInfo
    {
        public bool HaveSR
        {
            get
            {
                return SR.Exist;
            }
        }
        public bool HaveSE
        {
            get
            {
                return SE.Exist;
            }
        }

        /// <summary>
        /// Builds a display name from the models. With both present it gives the SE model, "&amp;",
        /// then the SR model (say "X&amp;Y"); with only one it gives that model; with neither it
        /// gives "Unknown".
        /// </summary>
        public string GetMetroUnitName
        {
            get
            {
                string str = "Unknown";
                if (HaveSE)
                {
                    str = SE.Model;
                    if (HaveSR)
                        str += ("&" + SR.Model);
                }
                else
                {
                    if (HaveSR)
                        str = SR.Model ?? "";
                }
                return str;
            }
        }

        public CCDInfo CCD = new CCDInfo();

        public FSInfo FS = new FSInfo();

        public LightSourceInfo LightSource = new LightSourceInfo();

        public SEInfo SE = new SEInfo();

        public SRInfo SR = new SRInfo();
        public IlluminationInfo Illumination = new IlluminationInfo();

        public LaserSweeperInfo LaserSweeper = new LaserSweeperInfo();
    }
    /// <summary>
    /// XML文件映射到此区
    /// </summary>
    public class ComponetList
    {
        /// <summary>
        /// The getter returns a new, unattached MetroUnit when the list is empty, so changes made
        /// to that object are lost. The setter ignores null and only replaces an existing entry;
        /// with an empty list the index is out of range and it throws.
        /// </summary>
        public MetroUnit MetroUnitA {
            get
            {
                if (MetroUnits.Count > 0)
                    return MetroUnits[0];
                else
                    return new MetroUnit();
            }
            set
            {
                if (value != null)
                    MetroUnits[0] = value;
            }
        }
        /// <summary>
        /// Follows the same rules as MetroUnitA for the second entry: the list needs at least two
        /// units for the getter to return a stored one and for the setter to succeed.
        /// </summary>
        public MetroUnit MetroUnitB
        {
            get
            {
                if (MetroUnits.Count > 1)
                    return MetroUnits[1];
                else
                    return new MetroUnit();
            }
            set
            {
                if (value != null)
                    MetroUnits[1] = value;
            }
        }
        /// <summary>
        /// Components holds parts outside any metro unit. MetroUnits holds the units in order, with
        /// index 0 as unit A and index 1 as unit B.
        /// </summary>
        public List<Component> Components = new List<Component>();
        public List<MetroUnit> MetroUnits = new List<MetroUnit>();
        public Machine MachineVersion = new Machine();
        public string GetMachineSeries()
        {
            return MachineVersion.Series;
        }
        /// <summary>
        /// Looks up the component named "SE" in MetroUnitA; with no stored unit A this searches the
        /// fresh unit the getter returns.
        /// </summary>
        public bool GetUnitA_SE(ref Component component)
        {
            component = new Component();
            if (MetroUnitA.GetComponentsByName("SE", ref component))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Searches case-insensitively by lower-casing both names, and the first match wins and is
        /// returned through component. On a miss component is a new empty Component and the result
        /// is false.
        /// </summary>
        public bool GetComponentsByName(string name, ref Component component)
        {
            component = new Component();
            foreach (Component com in Components)
            {
                if (com.Name.ToLower().Equals(name.ToLower()))
                {
                    component = com;
                    return true;
                }
            }
            return false;
        }
    }
    public class MachineConstant
    {
        /// <summary>
        /// FullPath names the configuration parameter and must be set before SetValue or
        /// GetNewValue. Value is the last value written or read, and is passed as the default when
        /// reading.
        /// </summary>
        public string FullPath = "";
        public string Value = "";

        /// <summary>
        /// Writes the value to the configuration parameter FullPath and keeps it in Value.
        /// </summary>
        public void SetValue(string value)
        {
            ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.SetParameterValues(new[] { FullPath }, new[] { value });
            Value = value;
        }

        /// <summary>
        /// Reads the configuration parameter FullPath into Value and returns it; Value stays when
        /// the parameter is not set.
        /// </summary>
        public string GetNewValue()
        {
            string returnStr = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue(FullPath, Value);
            Value = returnStr;
            return returnStr;
        }
    }
    public static class Global
    {
        /// <summary>
        /// Shared name-keyed maps of status variables, data variables, events and alarms.
        /// ImageHandle reads DVMap["LotID"] and DVMap["WaferID"], so those entries must exist
        /// before images are saved, or the indexer throws and the save fails.
        /// </summary>
        public static IDictionary<string, StatusVariable> SVMap = new Dictionary<string, StatusVariable>();
        public static IDictionary<string, DataVariable> DVMap = new Dictionary<string, DataVariable>();
        public static IDictionary<string, Event> EventMap = new Dictionary<string, Event>();
        public static IDictionary<string, INotificationAlarm> AlarmMap = new Dictionary<string, INotificationAlarm>();

        /// <summary>
        /// These date formats are used for folder and file names; PathHandler names its daily
        /// folders with DateStringFormatToDay.
        /// </summary>
        public static string DateStringFormatToDay = "yyyy-MM-dd";
        public static string DateStringFormat = "yyyyMMdd_HHmmss";
        public static string SpectrumFileDateStringFormat = "yyyyMMddHHmmss";
        public static string DateStringFormatToMilliSeconds = "yyyyMMddHHmmssfff";
        public static string SpliterMeasureMessage = ")-)";
        public static string RecipeDirectory;
        public static string StressRecipeDirectory;
        public static string OCDRecipeDirectory;
        public static string FilmRecipeDirectory;

        public static string RootDirectory;
        public static string GaugePointDirectory;
        public static string ImagesDirectory;
        public static string GlobalAlignTemplatesDirectory;
        public static string RecipeTemplatesDirectory;
        public static string SourceImagesDirectory;
        public static string TemplateImagesDirectory;
        public static string TemplateMatcheImagesDirectory;
        public static string TestResultDirectory;
        public static string FilmRelativeResultDirectory;
        public static string FilmResultDirectory;
        public static string FilmResultTempDirectory;
        public static string StressRelativeResultDirectory;
        public static string StressResultDirectory;
        public static string BowRelativeResultDirectory;
        public static string BowResultDirectory;
        public static string TemperatureResultDirectory;
        public static string FormulaDirectory;
        public static string MappingDirectory;
        public static string SpectrumDirecory;
        public static string ConfigurationDirectory;
        public static string OCDImgeDirectory;
        public const string EventConfigFileName = "Events.xml";
        public const string AlarmConfigFileName = "Alarms.xml";
        public const string VariateConfigFileName = "Variates.xml";
        public const string PeripheralConfigFileName = "PeripheralConfiguration.xml";
        public const string PeripheralConfigFileNameNew = "PeripheralConfigurationNew.xml";
        public const string MappingConfigFileName = "Mapping.csv";
        public const string WSHorMappingConfigFileName = "WSHorMapping.csv";
        public const string ErrorCodeConfigFileName = "ErrorCode.csv";
        public const string StressMappingConfigFileName = "StressMapping.csv";
        public const string DisableEventFileName = "DisableEvent.csv";
        public const string MappingCompensateConfigFileName = "MappingSecond.csv";
        public const string ProcessHistoryConfigFileName = "ProcessHistory.csv";
        public static string ProcessHistoryDirectory;
        public static string AlarmListDirectory;
        public static string DataDirectory;

        /// <summary>
        /// MetroUnitUseNow is a plain wrapper over this public field, so writing either one changes
        /// which unit is current.
        /// </summary>
        public static MetroUnitType MetroUnitUseNowValueSet = MetroUnitType.MetroUnitA;
        public static MetroUnitType MetroUnitUseNow
        {
            get
            {
                return MetroUnitUseNowValueSet;
            }
            set
            {
                MetroUnitUseNowValueSet = value;
            }
        }
        /// <summary>
        /// Returns the selected unit's configuration only when it exists. Otherwise, or for any
        /// other selection, it returns a new empty MetroUnitInfo on each call, and changes to that
        /// object are not kept.
        /// </summary>
        public static MetroUnitInfo CurrentMetroUnit
        {
            get
            {
                MetroUnitInfo info = new MetroUnitInfo();
                if (MetroUnitUseNow == MetroUnitType.MetroUnitA)
                {
                    if(ComponentsConfig.MetroUnitA.Exist)
                    info= ComponentsConfig.MetroUnitA;
                }
                else if (MetroUnitUseNow == MetroUnitType.MetroUnitB)
                {
                    if(ComponentsConfig.MetroUnitB.Exist)
                    info= ComponentsConfig.MetroUnitB;
                }
                return info;
            }
        }
        /// <summary>
        /// This is initialized with the other static fields before the static constructor body
        /// runs, so ComponentsConfig is ready on first access to Global.
        /// </summary>
        public static ComponentsInfo ComponentsConfig = new ComponentsInfo();

        /// <summary>
        /// Fixes every folder from the current directory at first access to Global; a later change
        /// of the process's current directory does not move them. Some paths are shared:
        /// TemplateMatcheImagesDirectory equals SourceImagesDirectory, OCDRecipeDirectory equals
        /// FilmRecipeDirectory, and ProcessHistoryDirectory equals ConfigurationDirectory.
        /// </summary>
        static Global()
        {
            RootDirectory = System.Environment.CurrentDirectory;
            ImagesDirectory = RootDirectory + "\\Images\\";
            GlobalAlignTemplatesDirectory = RootDirectory + "\\Images\\GlobalAlignTemplates\\";
            RecipeTemplatesDirectory = RootDirectory + "\\Images\\RecipeTemplates\\";
            SourceImagesDirectory = RootDirectory + "\\Images\\SrcImages\\";
            TemplateMatcheImagesDirectory = RootDirectory + "\\Images\\SrcImages\\";
            TemplateImagesDirectory = RootDirectory + "\\Images\\Templates\\";
            RecipeDirectory = RootDirectory + "\\Recipes\\";
            FilmRecipeDirectory = RootDirectory + "\\Recipes\\Engineering\\FilmRecipe\\";
            StressRecipeDirectory = RootDirectory + "\\Recipes\\Engineering\\StressRecipe\\";
            OCDRecipeDirectory = RootDirectory + "\\Recipes\\Engineering\\FilmRecipe\\";
            TestResultDirectory = RootDirectory + "\\Data\\TestResult\\";
            // The Film relative path has no trailing backslash while the Stress and Bow ones do,
            // so code appending a file name must add its own separator for Film.
            FilmRelativeResultDirectory = "\\Data\\TestResult\\FilmResult";
            FilmResultDirectory = RootDirectory + FilmRelativeResultDirectory;
            FilmResultTempDirectory = RootDirectory + "\\Data\\TestResult\\FilmResult\\Temp";
            StressRelativeResultDirectory = "\\Data\\TestResult\\StressResult\\Stress\\";
            StressResultDirectory = RootDirectory + StressRelativeResultDirectory;
            BowRelativeResultDirectory = "\\Data\\TestResult\\StressResult\\Bow\\";
            BowResultDirectory = RootDirectory + BowRelativeResultDirectory;
            TemperatureResultDirectory = RootDirectory + "\\Data\\Temperature\\";
            FormulaDirectory = RootDirectory + "\\Formula\\";
            MappingDirectory = RootDirectory + "\\Data\\WSMetrologyData\\";
            SpectrumDirecory = RootDirectory + "\\Data\\Spectrum\\";
            ConfigurationDirectory = RootDirectory + "\\config\\";
            GaugePointDirectory = RootDirectory + "\\Data\\GaugePointData\\";
            OCDImgeDirectory = RootDirectory + "\\SE\\OCD\\Image\\";
            ProcessHistoryDirectory = RootDirectory + "\\config\\";
            AlarmListDirectory = RootDirectory + "\\Data\\Alarm\\";
            DataDirectory = RootDirectory + "\\Data\\";
        }
    }
}
