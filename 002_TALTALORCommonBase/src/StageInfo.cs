/*
 * Holds per-axis motion settings for a stage and loads them from machine constants through the
 * Cimetrix configuration service. StageInfo creates four AxisInfo objects named X, Y, Rz and Z,
 * and each AxisInfo owns six AxisControlParam objects, one per mode. AxisInfo.GetParameterFromMC
 * resets the boundaries to zero and passes its axis name to every mode. Each mode needs that name
 * before its path properties are used, because MovePath and ControlPath combine the mode and axis
 * names.
 */
using Cimetrix.CimControlFramework.Configuration;
using Cimetrix.Library;

namespace TALTALOR.Common.Base
{
    public class StageInfo : ComponentInfo
    {
        public StageInfo() : base()
        {
        }
        /// <summary>
        /// These fields have no access modifier, so they are private to StageInfo.
        /// </summary>
        AxisInfo AxisX = new AxisInfo("X");
        AxisInfo AxisY = new AxisInfo("Y");
        AxisInfo AxisRz = new AxisInfo("Rz");
        AxisInfo AxisZ = new AxisInfo("Z");
    }

    public class AxisInfo
    {
        public string AxisName;
        public double LowerBoundary;
        public double UpperBoundary;
        public AxisControlParam NormalMode = new AxisControlParam("Normal_Mode"); 
        public AxisControlParam HomeMode = new AxisControlParam("Home_Mode");
        public AxisControlParam UnloadMode = new AxisControlParam("Unload_Mode");
        public AxisControlParam StressHighProductivityMode = new AxisControlParam("StressHighProductivity_Mode");
        public AxisControlParam StressHighAccuaryMode = new AxisControlParam("StressHighAccuary_Mode");
        public AxisControlParam StressHighSpeedMode = new AxisControlParam("StressHighSpeed_Mode");

        /// <summary>
        /// Only the name is set here; the boundaries and all mode values stay zero until
        /// GetParameterFromMC runs.
        /// </summary>
        public AxisInfo(string axisName)
        {
            AxisName = axisName;
        }

        /// <summary>
        /// Each mode reads its own paths, so the order of these calls does not change the result.
        /// The boundaries are set to zero rather than read from configuration.
        /// </summary>
        public void GetParameterFromMC()
        {
            LowerBoundary = 0;
            UpperBoundary = 0;
            NormalMode.GetParameterFromMC(AxisName);
            HomeMode.GetParameterFromMC(AxisName);
            UnloadMode.GetParameterFromMC(AxisName);
            StressHighProductivityMode.GetParameterFromMC(AxisName);
            StressHighAccuaryMode.GetParameterFromMC(AxisName);
            StressHighSpeedMode.GetParameterFromMC(AxisName);
        }
    }

    public class AxisControlParam
    {

        public string ModeName;
        /// <summary>
        /// AxisName stays null until GetParameterFromMC assigns it. Until then, string.Format
        /// writes the axis segment of both paths as empty.
        /// </summary>
        public string AxisName;
        public double VEL;
        public double ACC;
        public double DEC;
        public double JERK;
        public double KDEC;

        public double SLPKPSF;
        public double SLVKISF;
        public double SLVKPSF;
        public double SLPKPIF;
        public double SLVKIIF;
        public double SLVKPIF;

        public AxisControlParam(string modeName)
        {
            ModeName = modeName;
        }

        /// <summary>
        /// Example: ModeName "Home_Mode" with axis "X" ends in move_params.mv_params_Home_Mode.X,
        /// and GetParameterFromMC then appends a value name such as ".VEL".
        /// </summary>
        public string MovePath
        {
            get
            {
                return string.Format("ECS.WS.EFILM200FUStageMCEFILM200FUStageMC.move_params.mv_params_{0}.{1}", ModeName, AxisName);
            }
        }

        /// <summary>
        /// Example: ModeName "Normal_Mode" with axis "Z" ends in ctrl_params_Normal_Mode.ws_enc_Z.
        /// </summary>
        public string ControlPath
        {
            get
            {
                return string.Format("ECS.WS.EFILM200FUStageMCEFILM200FUStageMC.ctrl_params_{0}.ws_enc_{1}", ModeName, AxisName);
            }
        }

        /// <summary>
        /// Keeps the axis name and reads each value from the machine constant under MovePath or
        /// ControlPath; a constant that is not set keeps its current value.
        /// </summary>
        public void GetParameterFromMC(string axisName)
        {
            AxisName = axisName;
            // The service is looked up through ServiceLocator on each call rather than kept in a
            // field.
            IConfigurationClientService configuration = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service;
            // The first five values come from the move path and the last six from the control
            // path. Each read passes the field's current value as its fallback, so a second call
            // keeps what the first call loaded.
            VEL = configuration.GetParameterValue(MovePath + ".VEL", VEL);
            ACC = configuration.GetParameterValue(MovePath + ".ACC", ACC);
            DEC = configuration.GetParameterValue(MovePath + ".DEC", DEC);
            JERK = configuration.GetParameterValue(MovePath + ".JERK", JERK);
            KDEC = configuration.GetParameterValue(MovePath + ".KDEC", KDEC);
            SLPKPSF = configuration.GetParameterValue(ControlPath + ".SLPKPSF", SLPKPSF);
            SLVKISF = configuration.GetParameterValue(ControlPath + ".SLVKISF", SLVKISF);
            SLVKPSF = configuration.GetParameterValue(ControlPath + ".SLVKPSF", SLVKPSF);
            SLPKPIF = configuration.GetParameterValue(ControlPath + ".SLPKPIF", SLPKPIF);
            SLVKIIF = configuration.GetParameterValue(ControlPath + ".SLVKIIF", SLVKIIF);
            SLVKPIF = configuration.GetParameterValue(ControlPath + ".SLVKPIF", SLVKPIF);
        }
    }
}
