/*
 * Drives stage metrology on a wafer stage through requests posted to this component. Repeatability
 * runs step one axis through a range and compare set with actual positions. Mapping runs visit a
 * grid of die points in polar stage coordinates and record Z positions, focus-sensor values and
 * intensity. Start reads the request, configures through the two SetConfigure overloads, then runs
 * ExecuteSampleCalc and ExecuteMapping, which write CSV reports and publish results through data
 * variables. Imported mapping CSV files become column grids that GetFsCalculateValue interpolates,
 * and ZPolarCompensate shifts a Z target by the difference of two interpolated focus values.
 * Configuration, samples, grids and the volatile pause and abort flags are instance fields shared
 * by all handlers, so configuration and import must come before the runs and lookups that read
 * them.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using Cimetrix.CimControlFramework.Common;
using Cimetrix.CimControlFramework.Common.Commands;
using Cimetrix.CimControlFramework.Configuration;
using Cimetrix.CimControlFramework.Data;
using Cimetrix.CimControlFramework.FactoryAutomation;
using Cimetrix.CimControlFramework.Notifications;
using Cimetrix.Library;
using Cimetrix.Value;
using TALTALOR.Common.Base;
using TALTALOR.Common.BaseComponents;
using TALTALOR.Common.Equipment;
using TALTALOR.Common.Logging;
using TALTALOR.Logical.AL;
using TALTALOR.Metrology.AF;
using TALTALOR.PeripheralProxy;
using Stress;

#endregion

namespace TALTALOR.Metrology.WS
{
    /// <summary>
    /// Keeps configuration, sampled data and imported grids in instance fields that every request
    /// handler reads and writes, so each handler sees whatever the last configure, run or import
    /// left behind.
    /// </summary>
    public class StageMetrology : BaseComponent
    {
        /// <summary>
        /// Every motion command and every set or actual position read goes through this stage,
        /// including the per-axis position variables that the sampling loops read after each move.
        /// </summary>
        private BaseWaferStage mWaferStage;
        /// <summary>
        /// Supplies GetAlign and the mIntensityValue read right after it at each Z repeatability
        /// point and each mapping point.
        /// </summary>
        private BaseSE mSE;
        /// <summary>
        /// Its mCurrentUnitMeasureResult is read after a MeasurementResult command completes, once
        /// per Z repeatability point and once per mapping point.
        /// </summary>
        private FocusSensorProxy mFocusSensor;
        private Alignment mAlignment;
        /// <summary>
        /// Only used for the coarse autofocus on mFocusPlane that ExecutePointMove runs once before
        /// the first mapping point.
        /// </summary>
        private AutoFocus mAutoFocus;

        /// <summary>
        /// Static, so all instances share these lists. StressNewMappingConfigureImport appends the
        /// PointX, PointY and ZFS columns of the stress file to them, one value per data row.
        /// </summary>
        public static List<double> stressmapping_x = new List<double>();
        public static List<double> stressmapping_y = new List<double>();
        public static List<double> stressmapping_zfs = new List<double>();

        /// <summary>
        /// Per-axis published results. CreateVariables also files each one under its axis in the
        /// dictionaries below, so the sampling and reporting code can pick the variable by Axis.
        /// </summary>
        private DataVariable mX3Sigma;
        private DataVariable mXAverage;
        private DataVariable mXProgressValue;
        private DataVariable mXDocumentName;
        private DataVariable mXReportPath;
        private DataVariable mY3Sigma;
        private DataVariable mYAverage;
        private DataVariable mYProgressValue;
        private DataVariable mYDocumentName;
        private DataVariable mYReportPath;
        private DataVariable mZ3Sigma;
        private DataVariable mZAverage;
        private DataVariable mZDocumentName;
        private DataVariable mZReportPath;
        private DataVariable mZProgressValue;

        /// <summary>
        /// Mapping results published by SaveMappingData, TestMappingResult and the progress updates
        /// in ExecutePointMove. Report opens the file named in mMappingDocumentName.
        /// </summary>
        private DataVariable mMappingDocumentName;
        private DataVariable mMappingReportPath;
        private DataVariable mMappingProgressValue;
        /// <summary>
        /// Start sets this to false before the mapping cycles and back to true after them, sending
        /// an event each time so clients can tell whether mapping is running.
        /// </summary>
        private DataVariable mMappingMappingIsNotDoing;

        private DataVariable mRz3Sigma;
        private DataVariable mRzAverage;
        private DataVariable mRzDocumentName;
        private DataVariable mRzReportPath;
        private DataVariable mRzProgressValue;

        /// <summary>
        /// Start fills these only when a MovePara entry names Rz. It takes them from the FS average
        /// and sigma that GetCalcValues returns.
        /// </summary>
        private DataVariable mLinear3Sigma;
        private DataVariable mLinearAverage;
        private DataVariable mLinearDocumentName;
        private DataVariable mLinearReportPath;

        /// <summary>
        /// After CreateVariables each dictionary holds exactly one entry for X, Y, Z and Rz.
        /// Looking up any other Axis throws KeyNotFoundException.
        /// </summary>
        private Dictionary<Axis, DataVariable> mAxisSigama;
        private Dictionary<Axis, DataVariable> mAxisAverage;
        private Dictionary<Axis, DataVariable> mAxisProgressValue;
        private Dictionary<Axis, DataVariable> mAxisDocumentName;
        private Dictionary<Axis, DataVariable> mAxisReportPath;

        #region variable define

        /// <summary>
        /// Samples per axis, indexed by (int)axis. The four slots, like the four-element position
        /// and result arrays below, bound the axis values this class can sample or report.
        /// </summary>
        private List<PointRecord>[] mDataList = { new List<PointRecord>(), new List<PointRecord>(), new List<PointRecord>(), new List<PointRecord>() };
        /// <summary>
        /// The current mapping plan, appended to by PointSaveJudge. ExecutePointMove writes
        /// measured Z, FS and intensity back into it by index, and SaveMappingData writes it out.
        /// </summary>
        private List<MappingPointRecord> mMappingList = new List<MappingPointRecord>();

        /// <summary>
        /// Data rows of the latest imported file. ParseCsvToObject copies their Z values onto plan
        /// points whose wafer coordinates match within 1e-5.
        /// </summary>
        private List<MappingPointRecord> mMappingRecordFileParse = new List<MappingPointRecord>();
        /// <summary>
        /// Imported first mapping grid as columns. The outer index follows ascending WaferX and the
        /// inner index ascending WaferY. GetFsCalculateValue indexes it by die index plus the wafer
        /// radius counted in dies.
        /// </summary>
        private List<List<MappingPointRecord>> mMappingListJagged = new List<List<MappingPointRecord>>();
        /// <summary>
        /// Second mapping grid, built the same way by a SecMapping import and read by
        /// GetFsCalculateValue with FunctionCode.SecMapping.
        /// </summary>
        private List<List<MappingPointRecord>> mMappingListSecJagged = new List<List<MappingPointRecord>>();

        // Current mapping file. 
        private int mNoOrder = -1;

        /// <summary>
        /// Column positions found in the title row of an imported file. A value of -1 means the
        /// column is absent, and ParseRecordStrToObj then leaves that field at 0.
        /// </summary>
        private int mWaferXOrder = -1;
        private int mWaferYOrder = -1;
        private int mStagePolarROrder = -1;
        private int mStagePolarRzOrder = -1;
        private int mZSetPosOrder = -1;
        private int mZActPosOrder = -1;
        private int mZFsPosOrder = -1;
        private int mIntensityOrder = -1;

        /// <summary>
        /// Positions of the parameter names in the first line of an imported file. Each value is
        /// read from the next field, index + 1, since that line alternates name and value.
        /// </summary>
        private int mDiameterOrder = -1;
        private int mDieSizeOrder = -1;
        private int mCenterShiftXOrder = -1;
        private int mCenterShiftYOrder = -1;
        private int mCenterExclusionOrder = -1;
        private int mEdgeExclusionOrder = -1;

        /// <summary>
        /// Wafer diameter passed to SetConfigure by ParseCsvToObject and used by
        /// GetFsCalculateValue to offset grid indices. With a die size of 10 the offset is
        /// (int)(400 / 2 / 10) = 20. No code in this class reassigns it.
        /// </summary>
        private double mDiameter = 400.0;

        // Current mapping file.
        private double mDieSize = 0;

        private double mCenterShiftX = 0;
        private double mCenterShiftY = 0;
        private double mCenterExclusion = 0;
        private double mEdgeExclusion = 0;

        // Second compensate mapping file.
        private double mDieSizeSec = 0;

        private double mCenterShiftXSec = 0;
        private double mCenterShiftYSec = 0;
        private double mCenterExclusionSec = 0;
        private double mEdgeExclusionSec = 0;

        //temporary now parameters
        private double mTemDiameter = 300.0;

        /// <summary>
        /// Active mapping geometry, written only by the six-argument SetConfigure and read by
        /// PrepareSampleCount, PointSaveJudge and the header line of SaveMappingData.
        /// </summary>
        private double mTemDieSize = 0;
        private double mTemCenterShiftX = 0;
        private double mTemCenterShiftY = 0;
        private double mTemCenterExclusion = 0;
        private double mTemEdgeExclusion = 0;
        /// <summary>
        /// PointSaveJudge adds half of this to the center exclusion limit and subtracts half from
        /// the edge limit. No code in this class assigns it, so it stays 0.
        /// </summary>
        private double mTemSpotDiameter = 0;

        /// <summary>
        /// Indexed by (int)axis. Start, end and step come from the axis form of SetConfigure, and
        /// average and sigma from Calculte.
        /// </summary>
        private double[] mStartPosition = new double[4];
        private double[] mEndPosition = new double[4];
        private double[] mStepSize = new double[4];
        private double[] mAverage = new double[4];
        private double[] mSigma = new double[4];
        /// <summary>
        /// FS step-deviation statistics, set only in Calculte's Z branch and shared by every axis
        /// that GetCalcValues' five-argument form is asked about.
        /// </summary>
        private double mFsAverage = 0;
        private double mFsSigma = 0;
        /// <summary>
        /// Last focus-sensor reading that fell within ±1. ExecutePointMove stores it in place of
        /// any reading outside that range, and it is kept across runs.
        /// </summary>
        private double mEffectiveFsValue = 0;
        /// <summary>
        /// Stage Z, Y and Rz actual positions at the first compensated mapping point. Later points
        /// compute their Z goal relative to these.
        /// </summary>
        private double mRActualPosFirstPoint = 0;
        private double mRzActualPosFirstPoint = 0;
        private double mZActualPosFirstPoint = 0;

        /// <summary>
        /// Set from the Start request and read throughout the run. The two import selections also
        /// decide the report file name and whether Z compensation is applied.
        /// </summary>
        private bool mWaferMappingSelect = false;
        private bool mRepeatibilitySelect = false;
        private bool mMappingImportSelect = false;
        private bool mSecMappingImportSelect = false;
        /// <summary>
        /// Set by MappingConfigureImport when its file has been read, and cleared if parsing
        /// throws. ZPolarCompensate in process mode uses a grid only when the matching flag is set.
        /// </summary>
        private bool mHasInitializeImportMappingFile = false;
        private bool mHasInitializeImportSecMappingFile = false;
        /// <summary>
        /// Set by the manual import handlers. ExecutePointMove applies Z compensation and
        /// SaveMappingData names the file only when the flag and the matching import selection are
        /// both set.
        /// </summary>
        private bool mHasManualImportMappingFile = false;
        private bool mHasManualImportSecMappingImportFile = false;
        /// <summary>
        /// True until the first compensated point has recorded its reference position.
        /// ExecutePointMove and ParameterInitialize set it back to true.
        /// </summary>
        private bool mFirstPoint = true;

        // The Cycle Times of Measurement
        private int mCycle = 0;

        // The Count of Measurement repeatedly
        private int mCount = 0;

        // The  count of cycle times in measurement
        private int CycleTimes = 0;

        // The  count of mMappingList, measurement repeatedly. 
        private int mSingleCyclePointCount = 0;

        // The sum count of mMappingList, measurement repeatedly*  cycle counts
        private int mAllCyclePointCount = 0;

        // abort instruction
        private volatile bool mIsAbort = false;

        // pause instruction
        private volatile bool mIsPause = false;

        //Record in log.
        private string mSource = "StageMetrology";
        /// <summary>
        /// Start sets Cycles to the requested cycle count and CurrentCycle to the running mapping
        /// cycle. GetProgressBarValue uses both to spread progress across all cycles.
        /// </summary>
        private int Cycles = 1;
        private int CurrentCycle = 0;

        #endregion

        #region Enum

        public enum MappingListSortKey
        {
            Count = 0,
            WaferRectangularX = 1,
            WaferRectangularY = 2,
            StageRectangularX = 3,
            StageRectangularRz = 4,
            RectangularZSetPos = 5,
            RectangularZActualPos = 6,
            RectangularZFsPos = 7,
            PolarAngle = 8,
            PolarDistance = 9
        };
        /// <summary>
        /// Chooses which grid and die size ParseCsvToObject and GetFsCalculateValue work on. Both
        /// handle only Mapping and SecMapping; with Topography, ParseCsvToObject stores no grid and
        /// GetFsCalculateValue finds none.
        /// </summary>
        public enum FunctionCode
        {
            Mapping = 0,
            SecMapping = 1,
            Topography = 2
        };

        #endregion
        #region Class

        /// <summary>
        /// One repeatability sample. FsPos and Intensity are filled only for Z, and stay 0 for the
        /// other axes.
        /// </summary>
        class PointRecord
        {
            public int Count { get; set; }
            public double RectangularSetPos { get; set; }
            public double RectangularActualPos { get; set; }
            public double RectangularFsPos { get; set; }
            public double Intensity { get; set; }

        };
        /// <summary>
        /// Public, with public get and set properties, which XmlSerializer needs for DeepCopy to
        /// round-trip these records and lists of them.
        /// </summary>
        public class MappingPointRecord
        {
            public int No { get; set; }
            public double WaferCordX { get; set; }
            public double WaferCordY { get; set; }
            public double StagePolarAngle { get; set; }
            public double StagePolarDistance { get; set; }
            public double ZSetPos { get; set; }
            public double ZActualPos { get; set; }
            public double ZFsPos { get; set; }
            public double Intensity { get; set; }
            public double TrippleSigma { get; set; }
            public double MaxDifference { get; set; }
        };

        /// <summary>
        /// Scratch object that GetFsCalculateValue fills for one point. It holds the near and far
        /// grid indices, the distances and weights, the four FS corner values and the result.
        /// </summary>
        public class MappingPointCompensate
        {
            //0 ~ calculate value
            public double FsCalculate = 0;

            //1 ~ point information
            public MappingPointRecord PointInfo = new MappingPointRecord();

            //2 ~ ambient info
            public MappingPointAmbientModel Index = new MappingPointAmbientModel();

            public MappingPointAmbientModel Distance = new MappingPointAmbientModel();
            public MappingPointAmbientModel Weight = new MappingPointAmbientModel();
            public bool OverRangeX = false;
            public bool OverRangeY = false;

            //3 ~ Fs info
            public MappingPointFsValueModel FsLookup = new MappingPointFsValueModel();
        };
        /// <summary>
        /// A near and far value per axis. In Index they are grid indices, in Distance offsets from
        /// the near node, and in Weight fractions of a die.
        /// </summary>
        public class MappingPointAmbientModel
        {
            public double Xnear;
            public double Xfar;
            public double Ynear;
            public double Yfar;
        }
        /// <summary>
        /// FS values read from the grid at the four corner nodes around a point.
        /// </summary>
        public class MappingPointFsValueModel
        {
            public double XnearYnear;
            public double XnearYfar;
            public double XfarYnear;
            public double XfarYfar;
        }

        #endregion

        /// <summary>
        /// Only stores the collaborators and creates the empty per-axis dictionaries.
        /// CreateVariables fills those dictionaries, so they must exist before it runs.
        /// </summary>
        public StageMetrology(string name, BaseWaferStage waferStage, Alignment alignment, AutoFocus autofocus, FocusSensorProxy focusSensor, BaseSE basese) : base(name)
        {
            mFocusSensor = focusSensor;
            mWaferStage = waferStage;
            mSE = basese;
            mAlignment = alignment;
            mAutoFocus = autofocus;

            mAxisSigama = new Dictionary<Axis, DataVariable>();
            mAxisAverage = new Dictionary<Axis, DataVariable>();
            mAxisProgressValue = new Dictionary<Axis, DataVariable>();
            mAxisDocumentName = new Dictionary<Axis, DataVariable>();
            mAxisReportPath = new Dictionary<Axis, DataVariable>();
        }

        /// <summary>
        /// Registers eight request handlers under this component's name. A request naming one of
        /// these services is routed to the method of the same name.
        /// </summary>
        protected override void RegisterNotificationServiceServices()
        {
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(Name, "Start", "none", "Start", Start);
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(Name, "Pause", "none", "Pause", Pause);
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(Name, "Resume", "none", "Resume", Resume);
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(Name, "Abort", "none", "Abort", Abort);
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(Name, "Report", "none", "Report", Report);
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(Name, "MappingResultImport", "none", "MappingResultImport", MappingResultImport);
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(Name, "MappingResultSecImport", "none", "MappingResultSecImport", MappingResultSecImport);
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(Name, "TestMappingResult", "none", "TestMappingResult", TestMappingResult);
            base.RegisterNotificationServiceServices();
        }

        /// <summary>
        /// Creates the published variables and registers each per-axis variable under its axis.
        /// Each runs once per instance, because Dictionary.Add throws ArgumentException on a
        /// repeated axis.
        /// </summary>
        protected override void CreateVariables()
        {
            mX3Sigma = CreateDataVariable("X3Sigma", DataType.Float, "X axis 3sigma.");
            mAxisSigama.Add(Axis.mXAxis, mX3Sigma);
            mXAverage = CreateDataVariable("XAverage", DataType.Float, "X axis average.");
            mAxisAverage.Add(Axis.mXAxis, mXAverage);
            mXProgressValue = CreateDataVariable("XProgressValue", DataType.Float, "X progress value.");
            mAxisProgressValue.Add(Axis.mXAxis, mXProgressValue);
            mXDocumentName = CreateDataVariable("XDocumentName", DataType.String, "X document name.");
            mAxisDocumentName.Add(Axis.mXAxis, mXDocumentName);
            mXReportPath = CreateDataVariable("XReportPath", DataType.String, "X axis report path.");
            mAxisReportPath.Add(Axis.mXAxis, mXReportPath);

            mY3Sigma = CreateDataVariable("Y3Sigma", DataType.Float, "Y axis 3sigma.");
            mAxisSigama.Add(Axis.mYAxis, mY3Sigma);
            mYAverage = CreateDataVariable("YAverage", DataType.Float, "Y axis average.");
            mAxisAverage.Add(Axis.mYAxis, mYAverage);
            mYProgressValue = CreateDataVariable("YProgressValue", DataType.Float, "Y progress value.");
            mAxisProgressValue.Add(Axis.mYAxis, mYProgressValue);
            mYDocumentName = CreateDataVariable("YDocumentName", DataType.String, "Y document name.");
            mAxisDocumentName.Add(Axis.mYAxis, mYDocumentName);
            mYReportPath = CreateDataVariable("YReportPath", DataType.String, "Y axis report path.");
            mAxisReportPath.Add(Axis.mYAxis, mYReportPath);

            mZ3Sigma = CreateDataVariable("Z3Sigma", DataType.Float, "Z axis 3sigma.");
            mAxisSigama.Add(Axis.mZAxis, mZ3Sigma);
            mZAverage = CreateDataVariable("ZAverage", DataType.Float, "Z axis average.");
            mAxisAverage.Add(Axis.mZAxis, mZAverage);
            mZDocumentName = CreateDataVariable("ZDocumentName", DataType.String, "Z document name.");
            mAxisDocumentName.Add(Axis.mZAxis, mZDocumentName);
            mZReportPath = CreateDataVariable("ZReportPath", DataType.String, "Z axis report path.");
            mAxisReportPath.Add(Axis.mZAxis, mZReportPath);
            mZProgressValue = CreateDataVariable("ZProgressValue", DataType.Float, "Z axis progress value.");
            mAxisProgressValue.Add(Axis.mZAxis, mZProgressValue);

            mMappingDocumentName = CreateDataVariable("MappingDocumentName", DataType.String, "Mapping document name.");
            mMappingReportPath = CreateDataVariable("MappingReportPath", DataType.String, "Mapping axis report path.");
            mMappingProgressValue = CreateDataVariable("MappingProgressValue", DataType.Float, "Mapping axis progress value.");
            mMappingMappingIsNotDoing = CreateDataVariable("MappingMappingIsNotDoing", DataType.Bool, "Mapping Mapping Is Not Doing.");

            mRz3Sigma = CreateDataVariable("Rz3Sigma", DataType.Float, "Rz axis 3sigma.");
            mAxisSigama.Add(Axis.mRzAxis, mRz3Sigma);
            mRzAverage = CreateDataVariable("RzAverage", DataType.Float, "Rz axis average.");
            mAxisAverage.Add(Axis.mRzAxis, mRzAverage);
            mRzDocumentName = CreateDataVariable("RzDocumentName", DataType.String, "Rz document name.");
            mAxisDocumentName.Add(Axis.mRzAxis, mRzDocumentName);
            mRzReportPath = CreateDataVariable("RzReportPath", DataType.String, "Rz axis report path.");
            mAxisReportPath.Add(Axis.mRzAxis, mRzReportPath);
            mRzProgressValue = CreateDataVariable("RzProgressValue", DataType.Float, "Rz axis progress value.");
            mAxisProgressValue.Add(Axis.mRzAxis, mRzProgressValue);

            mLinear3Sigma = CreateDataVariable("Linear3Sigma", DataType.Float, "Z axis Linear 3 sigma.");
            mLinearAverage = CreateDataVariable("LinearAverage", DataType.Float, "Z axis  Linear average.");
            mLinearDocumentName = CreateDataVariable("LinearDocumentName", DataType.String, "Z Linear document name.");
            mLinearReportPath = CreateDataVariable("LinearReportPath", DataType.String, "Z axis Linear report path.");
            base.CreateVariables();
        }

        /// <summary>
        /// Opens the last mapping report with Process.Start. A failure is only logged, and this
        /// handler posts no response.
        /// </summary>
        private void Report(object sender, RequestPostedEventArgs e)
        {
            // The document path cast is checked for null only: nothing opens before a run has
            // written a report.
            if (null == (string)mMappingDocumentName.Value) return;
            try
            {
                // Opens the report document that the last run wrote.
                Process.Start((string)mMappingDocumentName.Value);
            }
            catch (Exception ex)
            {
                Log.WriteIfEnabled(LogCategory.Error, "", ex.Message);
            }

        }

        /// <summary>
        /// Sets the pause flag. Only ExecutePointMove polls it, through JudgePauseOrAbort, so a
        /// repeatability run does not pause.
        /// </summary>
        private void Pause(object sender, RequestPostedEventArgs e)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Abort --->>>");
            mIsPause = true;
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Abort ---<<<");
        }

        /// <summary>
        /// Clears the pause flag, which lets the JudgePauseOrAbort loop in ExecutePointMove return
        /// on its next 50 ms poll.
        /// </summary>
        private void Resume(object sender, RequestPostedEventArgs e)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Abort --->>>");
            mIsPause = false;
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Abort ---<<<");
        }

        /// <summary>
        /// Sets the abort flag. Sampling loops return at their next check, the mapping loop breaks,
        /// and Start then answers Rejected with "Aborted".
        /// </summary>
        private void Abort(object sender, RequestPostedEventArgs e)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Abort --->>>");
            mIsAbort = true;
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Abort ---<<<");
        }

        /// <summary>
        /// Handles one Start request from parameters to response. It resets the flags, reads the
        /// selections and MovePara, configures, runs repeatability then mapping, publishes results
        /// and posts exactly one response. The response is Accepted only if nothing threw and no
        /// abort was seen.
        /// </summary>
        private void Start(object sender, RequestPostedEventArgs e)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Start --->>>");
            Response response = null;
            Request request = e.Request;
            // Both flags are cleared first, so a pause or abort left over from an earlier run
            // cannot stop this one.
            mIsPause = false;
            mIsAbort = false;
            // If either selection parameter is missing or is not a bool, the run falls back to
            // repeatability only.
            try
            {
                mRepeatibilitySelect = (bool)request.Parameters["RepeatibilitySelect"].GetValue();
                mWaferMappingSelect = (bool)request.Parameters["WaferMappingSelect"].GetValue();
            }
            catch
            {
                mRepeatibilitySelect = true;
                mWaferMappingSelect = false;
            }
            // Missing import selections turn compensation off. ExecutePointMove then moves Z only
            // by the stage's own reference, and the report gets the plain file name.
            try
            {
                mMappingImportSelect = (bool)request.Parameters["SelectImportSelect"].GetValue();
                mSecMappingImportSelect = (bool)request.Parameters["SelectSecImportSelect"].GetValue();
            }
            catch
            {
                mMappingImportSelect = false;
                mSecMappingImportSelect = false;
            }
            // Only this axis is sampled for repeatability, even though every MovePara entry is
            // configured below.
            var ax = (Axis)(int)request.Parameters["Axis"].GetValue();
            // The same cycle count sets the mapping cycle loop below, the progress denominator
            // through Cycles, and mCycle through SetConfigure.
            var cycle = (int)request.Parameters["Cycles"].GetValue();
            Cycles = cycle;
            var report = true;
            // Each MovePara entry is itself a list. Indices 0 to 3 hold axis, start, end and step,
            // and indices 4 to 9 hold the mapping geometry.
            var par = (IEnumerable<CxValue>)request.Parameters["MovePara"].GetValue();
            try
            {
                // Each entry configures its own axis slot. The wafer geometry is applied once per
                // entry, so with several entries the last entry's geometry is the one used.
                foreach (var i in par)
                {
                    var para = (IEnumerable<CxValue>)i.GetValue();
                    var parai = new List<CxValue>();
                    foreach (var j in para) parai.Add(j);
                    Axis axis = (Axis)(int)parai[0].GetValue();
                    double startpos = (double)parai[1].GetValue();
                    double endpos = (double)parai[2].GetValue();
                    double stepsize = (double)parai[3].GetValue();
                    // Mapping parameters sit at indices 4 to 9 of each MovePara entry. A bad value,
                    // like a bad repeatability range, rejects the request.
                    if (mWaferMappingSelect)
                    {
                        double waferdiameter = (double)parai[4].GetValue();
                        double edgeexclusion = (double)parai[5].GetValue();
                        double centerexclusion = (double)parai[6].GetValue();
                        double centershiftx = (double)parai[7].GetValue();
                        double centershifty = (double)parai[8].GetValue();
                        double dieSize = (double)parai[9].GetValue();
                        SetConfigure(waferdiameter, dieSize, centershiftx, centershifty, centerexclusion, edgeexclusion);
                    }
                    // SetConfigure throws on a non-positive step or cycle count, or on a range
                    // shorter than one step, and the catch below answers Rejected.
                    if (mRepeatibilitySelect)
                        SetConfigure(axis, startpos, endpos, stepsize, cycle);
                }
                // An abort before the run starts is answered Rejected by the catch below.
                if (mIsAbort) throw new OperationCanceledException("Aborted");
                // Samples the chosen axis, mCycle passes over its stored range, then computes and
                // saves its report unless an exception ends the run.
                if (mRepeatibilitySelect)
                    ExecuteSampleCalc(ax, report);
                var mps = new List<MotionParam>(2);
                mps = new List<MotionParam>(3);
                // X and Rz go back to 0 after repeatability and before mapping, whichever of the
                // two was selected.
                mps.Add(new MotionParam { Ax = Axis.mXAxis, Pos = 0 });
                mps.Add(new MotionParam { Ax = Axis.mRzAxis, Pos = 0 });
                mWaferStage.Move2Point(mps).WaitForCompletion();
                if (mWaferMappingSelect)
                {
                    // Announces that mapping is running, so clients can show the state until the
                    // matching true event after the cycles.
                    mMappingMappingIsNotDoing.Value = false;
                    ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mMappingMappingIsNotDoing });
                    // Each cycle rebuilds the plan, visits every point and writes its own report.
                    // An abort stops the loop before the next cycle begins.
                    for (int c = 0; c < cycle && !mIsAbort; c++)
                    {
                        CurrentCycle = c;
                        ExecuteMapping(report);
                    }
                    // The not-doing flag and the progress value are reset after the loop, so a
                    // client sees an idle state even after an abort.
                    mMappingMappingIsNotDoing.Value = true;
                    ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mMappingMappingIsNotDoing });
                    mMappingProgressValue.Value = (double)0;
                    ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mMappingProgressValue });
                }
            }
            catch (Exception ex)
            {
                Log.WriteExceptionCatch(Name, ex);
                response = new Response(e.Request, ResponseCode.Rejected, ex.Message);
                ServiceLocator<INotificationClientService, NotificationClientService>.Service.PostResponse(response);
                return;
            }
            try
            {
                // An aborted run skips the report and is answered Rejected below.
                if (report && mRepeatibilitySelect && !mIsAbort)
                {
                    double Repeatibility_Sigma = 0;
                    double Repeatibility_Average = 0;
                    double Linear_Sigma = 0;
                    double Linear_Average = 0;
                    foreach (var i in par)
                    {
                        var para = ((IEnumerable<CxValue>)i.GetValue()).ToList();
                        var axis = (Axis)(int)para[0].GetValue();
                        if (Axis.mRzAxis == axis)
                        {
                            GetCalcValues(axis, out Repeatibility_Average, out Repeatibility_Sigma, out Linear_Average, out Linear_Sigma);
                            mAxisSigama[axis].Value = Repeatibility_Sigma;
                            mAxisAverage[axis].Value = Repeatibility_Average;
                            mLinear3Sigma.Value = Linear_Sigma;
                            mLinearAverage.Value = Linear_Average;
                            ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mAxisSigama[axis], mAxisAverage[axis], mLinear3Sigma, mLinearAverage });
                        }
                        else
                        {
                            GetCalcValues(axis, out Repeatibility_Average, out Repeatibility_Sigma);
                            mAxisSigama[axis].Value = Repeatibility_Sigma;
                            mAxisAverage[axis].Value = Repeatibility_Average;
                            ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mAxisSigama[axis], mAxisAverage[axis] });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteExceptionCatch(Name, ex);
                response = new Response(e.Request, ResponseCode.Rejected, ex.Message);
                ServiceLocator<INotificationClientService, NotificationClientService>.Service.PostResponse(response);
                return;
            }
            // This clears the stage flag after a full or an aborted run. Exceptions return before
            // it.
            mWaferStage.mIsMetrologyReciprocateRunning.Value = false;

            // Reached after a complete run or an abort. Only an abort gives Rejected here, since
            // every exception has already returned above.
            response = mIsAbort ? new Response(e.Request, ResponseCode.Rejected, "Aborted") : new Response(e.Request, ResponseCode.Accepted, string.Empty);
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.PostResponse(response);
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Start ---<<<");
        }


        /// <summary>
        /// Reads the named file and parses it into the first grid. An empty file returns early, a
        /// missing file makes StreamReader throw out of this handler, and no response is posted in
        /// any case.
        /// </summary>
        private void MappingResultImport(object sender, RequestPostedEventArgs e)
        {
            Request request = e.Request;
            var filename = (string)request.Parameters["FileName"].GetValue();

            string mapping = null;
            if (!ReadFileContent(filename, ref mapping)) return;

            // The flag is set before parsing and cleared if ParseCsvToObject throws, so it
            // reflects only the latest import attempt.
            mHasManualImportMappingFile = true;
            try { ParseCsvToObject(mapping, FunctionCode.Mapping); }
            catch { mHasManualImportMappingFile = false; }
        }
        /// <summary>
        /// Same as MappingResultImport, but the parse fills the second grid and the second-grid
        /// fields.
        /// </summary>
        private void MappingResultSecImport(object sender, RequestPostedEventArgs e)
        {
            Request request = e.Request;
            var filename = (string)request.Parameters["FileName"].GetValue();

            string mapping = null;
            if (!ReadFileContent(filename, ref mapping)) return;

            mHasManualImportSecMappingImportFile = true;
            try { ParseCsvToObject(mapping, FunctionCode.SecMapping); }
            catch { mHasManualImportSecMappingImportFile = false; }
        }
        /// <summary>
        /// Writes the interpolation test grid from the first imported grid. The request parameters
        /// are not read, and no response is posted.
        /// </summary>
        private void TestMappingResult(object sender, RequestPostedEventArgs e)
        {
            Request request = e.Request;
            TestMappingResult("");
        }
        /// <summary>
        /// Acts only when the GEM MDLN variable, trimmed, equals the first model string. Then it
        /// clears the axis samples, runs mCycle passes, and with report set computes and saves. The
        /// second model string only logs, and any other value does nothing.
        /// </summary>
        public void ExecuteSampleCalc(Axis axis, bool report)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "ExecuteSampleCalc >> (Axis:{0})", axis.ToString());
            String sMDLN = ((string)CimConnectServices.Instance.GetGemVariable("MDLN")).Trim();
            if ("EFILM300FU".Equals(sMDLN))
            {
                // Clearing first makes the statistics and the report cover only this run's points.
                mDataList[(int)axis].Clear();
                SampleSingleAxPointCycle(axis, mStartPosition[(int)axis], mEndPosition[(int)axis], mCycle, report);
                if (report)
                {
                    // With report false, the sampling loop also skips AddPointToList, so there
                    // would be nothing to compute.
                    Calculte(axis);
                    SaveAxData(axis);
                }
            }
            else if ("EFILM200FU".Equals(sMDLN))
            {
                Log.WriteIfEnabled(LogCategory.Trace, Name, "ExecuteSampleCalc << (Axis:{0})", axis.ToString());
            }
        }
        /// <summary>
        /// Runs only for the first model string. It rebuilds the plan with exclusions applied,
        /// measures every point, then saves. SaveMappingData writes the values that
        /// ExecutePointMove stored, so this order is required.
        /// </summary>
        public void ExecuteMapping(bool report)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "ExecuteMapping >> ");
            String sMDLN = ((string)CimConnectServices.Instance.GetGemVariable("MDLN")).Trim();
            if ("EFILM300FU".Equals(sMDLN))
            {
                // PointSaveJudge only appends, so without this clear a second cycle would plan
                // every point twice.
                mMappingList.Clear();
                PrepareSampleCount(false);
                ExecutePointMove();
                SaveMappingData();
            }
            Log.WriteIfEnabled(LogCategory.Trace, Name, "ExecuteMapping << ");
        }
        /// <summary>
        /// Resets mCount so point numbers and progress run across all passes. With 6 points per
        /// pass and 3 passes, the 18th point shows 18 / (6 × 3) × 100 = 100 percent.
        /// </summary>
        private void SampleSingleAxPointCycle(Axis axis, double startpos, double endpos, int cycletimes, bool report)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SampleSingleAxPointCycle >> (axis:{0},startpos:{1},endpos:{2},CycleTimes:{3})",
                axis.ToString(), startpos.ToString(), endpos.ToString(), cycletimes.ToString());
            mCount = 0;
            CycleTimes = cycletimes;
            for (int i = 0; i < cycletimes; i++)
            {
                SampleSingleAxPoint(axis, startpos, endpos, report, Axis.mUnknown);
            }
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SampleSingleAxPointCycle << (axis:{0},mSingleCyclePointCount:{1}, Count:{2})",
                axis.ToString(), mSingleCyclePointCount.ToString(), mCount.ToString());
        }
        private void SampleGroupAxPointCycle(Axis masterax, Axis slaveax, int cycletimes, bool report)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "mSampleGroupAxPointCycle >> (MasterAx:{0},SlaveAx:{1},CycleTimes:{2})",
                masterax.ToString(), slaveax.ToString(), cycletimes.ToString());
            mCount = 0;
            for (int i = 0; i < cycletimes; i++)
            {
                SampleGroupAxPoint(masterax, slaveax, report);
            }
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SampleGroupAxPointCycle << (MasterAx:{0},SlaveAx:{1}, SingleCyclePointCount:{2})",
                masterax.ToString(), slaveax.ToString(), mSingleCyclePointCount.ToString());
        }
        /// <summary>
        /// Stores the mean absolute error and the root mean square of set minus actual for the
        /// axis, the latter as sigma. For differences 1, -1 and 2 this gives 4 / 3 ≈ 1.333 and √(6
        /// / 3) ≈ 1.414.
        /// </summary>
        private void Calculte(Axis axis)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Calculte >> (Axis:{0})", axis.ToString());
            var datalist = mDataList[(int)axis];
            var Count = datalist.Count;
            // An empty buffer throws. A run aborted before its first point makes ExecuteSampleCalc
            // throw here, and Start answers Rejected with this code.
            if (Count <= 0)
            {
                var errorCode = 0x12002;

                var message = string.Format("Message:There are no datas in the Axis:{0} buffer\n", axis.ToString());
                message += string.Format("ErrorCode:{0:x}", errorCode);
                Log.WriteIfEnabled(LogCategory.Error, Name, message);
                throw new Exception(errorCode.ToString());
            }
            double av_sum = 0;
            double sum = 0;
            //calculate repeatibility
            if (axis == Axis.mZAxis)
            {
                double fs_av_sum = 0;
                double fs_sum = 0;
                for (int i = 0; i < Count; i++)
                {
                    if (i > 0)
                    {
                        // Each FS step difference should equal the difference of the two set
                        // positions. Only deviation from it counts, and the first point has no
                        // predecessor, so the Count - 1 differences are averaged over Count - 1.
                        var diff_fs = datalist[i].RectangularFsPos - datalist[i - 1].RectangularFsPos - (datalist[i].RectangularSetPos - datalist[i - 1].RectangularSetPos);
                        fs_av_sum += Math.Abs(diff_fs);
                        fs_sum += Math.Pow(diff_fs, 2);
                    }

                    double diff = datalist[i].RectangularSetPos - datalist[i].RectangularActualPos;
                    av_sum += Math.Abs(diff);
                    sum += Math.Pow(diff, 2);
                }
                // Math.Max keeps a one-point run from dividing by zero, and then both FS values
                // are 0. For set positions 0, 1, 2 and FS 0, 1.1, 1.9, the deviations 0.1 and -0.1
                // give an average of 0.1 and a sigma of 0.1.
                mFsAverage = fs_av_sum / Math.Max(Count - 1, 1);
                mFsSigma = Math.Sqrt(fs_sum / Math.Max(Count - 1, 1));
            }
            else
            {
                for (int i = 0; i < Count; i++)
                {
                    double diff = datalist[i].RectangularSetPos - datalist[i].RectangularActualPos;
                    av_sum += Math.Abs(diff);
                    sum += Math.Pow(diff, 2);
                }
            }
            // Count is at least 1 here, because the empty case threw above.
            mAverage[(int)axis] = av_sum / Count;
            mSigma[(int)axis] = Math.Sqrt(sum / Count);
            Log.WriteIfEnabled(LogCategory.Trace, Name, "Calculte << (Axis:{0}, mAverage:{1}, mSigma:{2})", axis.ToString(), mAverage[(int)axis].ToString(), mSigma[(int)axis].ToString());
        }
        /// <summary>
        /// Writes one CSV of the axis samples and the statistics from the last Calculte. It then
        /// publishes the full path, the folder and a reset progress value for that axis.
        /// </summary>
        private void SaveAxData(Axis axis)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SaveAxData >> (axis:{0})", axis.ToString());

            //get save path and file name
            var filename = axis.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
            var path = AppDomain.CurrentDomain.BaseDirectory + "Data/WSMetrologyData/";
            var report = path + filename;

            // FileMode.Create truncates an existing file of the same name. The folder must already
            // exist, or File.Open throws DirectoryNotFoundException.
            var sw = File.Open(report, FileMode.Create);
            var sr = new StreamWriter(sw);
            var datalist = mDataList[(int)axis];
            double average = 0;
            double sigma = 0;
            if (axis == Axis.mZAxis)
            {
                sr.WriteLine("No,SetPos,ActPos,FsPos,Intensity");
                for (int i = 0; i < datalist.Count; i++)
                {
                    sr.WriteLine(string.Format("{0},{1},{2},{3},{4}", datalist[i].Count, datalist[i].RectangularSetPos, datalist[i].RectangularActualPos, datalist[i].RectangularFsPos, datalist[i].Intensity));
                }
                double fs_average = 0;
                double fs_sigma = 0;
                // These values are read back from the fields that Calculte set, so Calculte must
                // run before this method, as ExecuteSampleCalc does.
                GetCalcValues(axis, out average, out sigma, out fs_average, out fs_sigma);
                sr.WriteLine(string.Format("Average:,{0}", average));
                sr.WriteLine(string.Format("Sigma:,{0}", sigma));
                sr.WriteLine(string.Format("FsAverage:,{0}", fs_average));
                sr.WriteLine(string.Format("FsSigma:,{0}", fs_sigma));
            }
            else
            {
                sr.WriteLine("No,SetPos,ActPos");
                for (int i = 0; i < datalist.Count; i++)
                {
                    sr.WriteLine(string.Format("{0},{1},{2}", datalist[i].Count, datalist[i].RectangularSetPos, datalist[i].RectangularActualPos));
                }
                GetCalcValues(axis, out average, out sigma);
                sr.WriteLine(string.Format("Average:{0}", average));
                sr.WriteLine(string.Format("3 Sigma:{0}", sigma));

            }
            sr.Flush();
            sr.Close();
            sw.Close();

            mAxisDocumentName[axis].Value = report;
            mAxisReportPath[axis].Value = path;
            mAxisProgressValue[axis].Value = 0.0;
            ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mAxisDocumentName[axis], mAxisReportPath[axis], mAxisProgressValue[axis] });
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SaveAxData << (axis:{0})", axis.ToString());
        }
        private void SaveAxData(Axis masteraxis, Axis slaveaxis)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SaveAxData >> (master_axis:{0},slave_axis:{1})", masteraxis.ToString(), slaveaxis.ToString());

            var filename = masteraxis.ToString() + "-" + slaveaxis.ToString() + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
            var path = AppDomain.CurrentDomain.BaseDirectory + "Data/WSMetrologyData/";
            var report = path + filename;

            var sw = File.Open(report, FileMode.Create);
            var sr = new StreamWriter(sw);

            sr.WriteLine(string.Format("No,{0},{1},{2},{3}", masteraxis.ToString() + "-SetPos", masteraxis.ToString() + "-ActPos", slaveaxis.ToString() + "-SetPos", slaveaxis.ToString() + "-ActPos"));
            var master_datalist = mDataList[(int)masteraxis];
            var slave_datalist = mDataList[(int)slaveaxis];
            double master_average = 0;
            double slave_average = 0;
            double master_sigma = 0;
            double slave_sigma = 0;
            for (int i = 0; i < master_datalist.Count; i++)
            {
                sr.WriteLine(string.Format("{0},{1},{2},{3},{4}", i + 1, master_datalist[i].RectangularSetPos, master_datalist[i].RectangularActualPos, slave_datalist[i].RectangularSetPos, slave_datalist[i].RectangularActualPos));
            }

            GetCalcValues(masteraxis, out master_average, out master_sigma);
            GetCalcValues(slaveaxis, out slave_average, out slave_sigma);
            sr.WriteLine(string.Format("{0}-Average:{1}", masteraxis.ToString(), master_average));
            sr.WriteLine(string.Format("{0}-3 Sigma:{1}", masteraxis.ToString(), master_sigma));
            sr.WriteLine(string.Format("{0}-Average:{1}", slaveaxis.ToString(), slave_average));
            sr.WriteLine(string.Format("{0}-3 Sigma:{1}", slaveaxis.ToString(), slave_sigma));

            sr.Flush();
            sr.Close();
            sw.Close();

            mAxisDocumentName[masteraxis].Value = filename;
            mAxisReportPath[masteraxis].Value = path;
            ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mAxisDocumentName[masteraxis], mAxisReportPath[masteraxis] });
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SaveAxData << (master_axis:{0},slave_axis:{1})", masteraxis.ToString(), slaveaxis.ToString());
        }
        /// <summary>
        /// Rebuilds the plan by scanning die indices -a to a on both axes and letting
        /// PointSaveJudge append the accepted points. With diameter 300 and die size 10, a = 15,
        /// giving 31 × 31 = 961 candidates. SetConfigure must have set the die size first.
        /// </summary>
        public void PrepareSampleCount(bool saveAllPoints = false)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "PrepareSampleCount >> ");
            mSingleCyclePointCount = 0;
            mAllCyclePointCount = 0;
            mCount = 0;
            // Both bounds use the same formula, so the scanned region is a square around the wafer
            // center.
            int b = (int)(mTemDiameter / 2.0 / mTemDieSize);
            int a = (int)(mTemDiameter / 2.0 / mTemDieSize);
            for (int i = -a; i <= a; i++)
            {
                for (int j = -b; j <= b; j++)
                {
                    // The outer index is passed as the Y index, so points are appended row by row
                    // in Y. mCount numbers the accepted points through record.No.
                    if (PointSaveJudge(j, i, saveAllPoints) == true)
                    {
                        mCount++;
                    }
                }
            }
            // Counts come from the list, so they include only the points PointSaveJudge accepted.
            mSingleCyclePointCount = mMappingList.Count();
            mAllCyclePointCount = mSingleCyclePointCount * mCycle;
            Log.WriteIfEnabled(LogCategory.Trace, Name, "PrepareSampleCount << (single pointcount:{0}, all pointcount{1})", mSingleCyclePointCount.ToString(), mAllCyclePointCount.ToString());
        }
        /// <summary>
        /// Measures every plan point. It sorts the plan, moves to the swap position, runs coarse
        /// autofocus, then for each point checks pause and abort, moves, optionally compensates Z,
        /// reads Z, FS and intensity, stores them and publishes progress. A failed move or
        /// measurement ends the loop and is thrown after it.
        /// </summary>
        public void ExecutePointMove()
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "ExecutePointMove --->>> ");
            var mps = new List<MotionParam>(2);
            ICommandResult result = null;

            mCount = 0;

            mFirstPoint = true;
            // The distance comparison is weighted by -2, so it outweighs the angle comparison.
            // Points with distance 100 and angle 10 against distance 50 and angle 20 give -2 - 1 =
            // -3, so the farther point comes first, and equal distances sort by ascending angle.
            mMappingList.Sort((MappingPointRecord x, MappingPointRecord y) => { return x.StagePolarDistance.CompareTo(y.StagePolarDistance) * -2 + x.StagePolarAngle.CompareTo(y.StagePolarAngle); });
            // Both values come from configuration, defaulting to 0 when absent, and are sent to Y
            // and Rz before autofocus.
            double SWapRPosition = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue<double>("ECS.WS.SWAP_wafer.swap_r_pos", 0);
            double SWapRzPosition = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue<double>("ECS.WS.SWAP_wafer.swap_rz_pos", 0);
            // Moves to the swap position and runs coarse autofocus before the first point; a
            // failed move or autofocus throws.
            mps.Add(new MotionParam { Ax = Axis.mYAxis, Pos = SWapRPosition });
            mps.Add(new MotionParam { Ax = Axis.mRzAxis, Pos = SWapRzPosition });
            result = mWaferStage.Move2Point(mps).WaitForCompletion();
            if (result.Failed) throw new Exception(result.ErrorCode);
            //使用Autofocus
            result = mAutoFocus.CoarseAutoFocus(mAutoFocus.mFocusPlane).WaitForCompletion();

            if (result.Failed) throw new Exception(result.ErrorCode);

            // The index i is also used by AddPointToList to write back into the same sorted list,
            // so the list must keep its order during the loop.
            for (int i = 0; i < mMappingList.Count(); i++)
            {
                // mCount rises before the abort check, so progress counts the point being visited.
                mCount++;
                //Pause or Abort?
                if (JudgePauseOrAbort())
                {
                    break;
                }
                mps = new List<MotionParam>(2);
                // The polar distance drives the Y axis and the polar angle drives Rz, as in the
                // swap move above.
                mps.Add(new MotionParam { Ax = Axis.mYAxis, Pos = mMappingList[i].StagePolarDistance });
                mps.Add(new MotionParam { Ax = Axis.mRzAxis, Pos = mMappingList[i].StagePolarAngle });
                result = mWaferStage.Move2Point(mps).WaitForCompletion();

                // A failed move leaves its result in place, so the throw after the loop reports
                // the move's error code.
                if (result.Failed) break;
                // Compensation needs a manual import and one of the import selections. The first
                // point becomes the reference, and each later point moves Z to the reference Z
                // plus the grid FS difference between the two positions.
                if (mHasManualImportMappingFile && (mMappingImportSelect || mSecMappingImportSelect))
                {
                    if (mFirstPoint)
                    {
                        mZActualPosFirstPoint = (double)mWaferStage.mZActualPosition.Value;
                        mRActualPosFirstPoint = (double)mWaferStage.mYActualPosition.Value;
                        mRzActualPosFirstPoint = (double)mWaferStage.mRzActualPosition.Value;
                        mFirstPoint = false;
                    }
                    else
                    {

                        double mZGoalPosition = mZActualPosFirstPoint;
                        // isProcessUsing false makes ZPolarCompensate gate the second grid on the
                        // manual second import and its selection.
                        ZPolarCompensate(mMappingList[i].StagePolarDistance, mMappingList[i].StagePolarAngle, mRActualPosFirstPoint, mRzActualPosFirstPoint, ref mZGoalPosition, false);
                        mWaferStage.AxisMovePosition(Axis.mZAxis, mZGoalPosition).WaitForCompletion();
                    }
                }

                //move to focus position
                Thread.Sleep(100);
                // Refreshes the Z reference and feedback values, which the next two lines read
                // from the stage's variables.
                mWaferStage.AxisReferencePosition(Axis.mZAxis).WaitForCompletion();
                mWaferStage.AxisFeedBackPosition(Axis.mZAxis).WaitForCompletion();
                var setpos = (double)mWaferStage.mZSetPosition.Value;
                var actpos = (double)mWaferStage.mZActualPosition.Value;

                //get fs val
                var result_fs = mFocusSensor.MeasurementResult((byte)PeripheralProxy.MeasurementType.CurrentUnitValue);
                // The FS measurement is started before alignment and awaited only if alignment
                // succeeded. Intensity and FS are read either way, but a failed result breaks
                // before they are stored.
                result = mSE.GetAlign(false).WaitForCompletion();
                if (result.Succeeded)
                    result = result_fs.WaitForCompletion();
                var inten = mSE.mIntensityValue;
                var fsval = mFocusSensor.mCurrentUnitMeasureResult;

                if (result.Failed)
                {
                    break;
                }
                // A reading outside ±1 is replaced by the last in-range one, so readings 0.3 then
                // 5.2 store 0.3 twice. Before any in-range reading, the stored value is 0 or one
                // left from an earlier run.
                if (fsval > 1 || fsval < -1) fsval = mEffectiveFsValue;
                else mEffectiveFsValue = fsval;
                // Writes into mMappingList at index i, the same sorted position this loop moved
                // to.
                AddPointToList(i, setpos, actpos, fsval, inten);
                mMappingProgressValue.Value = GetProgressBarValue();
                ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mMappingProgressValue });
                Log.WriteIfEnabled(LogCategory.Trace, Name, "ExecutePointMove ---<<< ");
            }
            // After an abort, result holds the previous step's success, so an aborted pass ends
            // without throwing.
            if (result.Failed) throw new Exception(result.ErrorCode);
        }
        /// <summary>
        /// Writes the plan with its measured values under a name that shows which import was in
        /// use, the second import taking priority. It then publishes the full path, which Report
        /// opens.
        /// </summary>
        private void SaveMappingData()
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SaveMappingData >> ");

            //get save path and file name
            string filename = "";
            if (mHasManualImportSecMappingImportFile && mSecMappingImportSelect)
            {
                filename = "WaferMapping_SecCompensate" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
            }
            else if (mHasManualImportMappingFile && mMappingImportSelect)
            {
                filename = "WaferMapping_Compensate" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
            }
            else
            {
                filename = "WaferMapping_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
            }

            var path = AppDomain.CurrentDomain.BaseDirectory + "Data\\WSMetrologyData\\";
            var report = path + filename;

            var sw = File.Open(report, FileMode.Create);
            var sr = new StreamWriter(sw);
            // The first line alternates name and value, and the second holds the column titles,
            // the same two-line layout that ParseCsvToObject reads back. A saved report can
            // therefore be imported as a mapping file.
            sr.WriteLine(string.Format("Diameter,{0},DieSize,{1},CenterShiftX,{2},CenterShiftY,{3},CenterExclusion,{4},EdgeExclusion,{5}", mTemDiameter, mTemDieSize, mTemCenterShiftX, mTemCenterShiftY, mTemCenterExclusion, mTemEdgeExclusion));
            sr.WriteLine("No,WaferX,WaferY,StagePolarR,StagePolarRz,ZSetPos,ZActPos,ZFsPos,Intensity");
            var mappinglist = mMappingList;
            for (int i = 0; i < mappinglist.Count; i++)
            {
                sr.WriteLine(string.Format("{0},{1},{2},{3},{4},{5},{6},{7},{8}", mappinglist[i].No, mappinglist[i].WaferCordX, mappinglist[i].WaferCordY, mappinglist[i].StagePolarDistance, mappinglist[i].StagePolarAngle, mappinglist[i].ZSetPos, mappinglist[i].ZActualPos, mappinglist[i].ZFsPos, mappinglist[i].Intensity));
            }

            sr.Flush();
            sr.Close();
            sw.Close();

            mMappingDocumentName.Value = report;
            mMappingReportPath.Value = path;
            ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mMappingDocumentName, mMappingReportPath });
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SaveMappingData << ");
        }

        /// <summary>
        /// Turns a mapping CSV into a grid. It resets the column positions, reads the parameter
        /// line and the title line, parses the rows, reconfigures geometry from the header, builds
        /// a full square plan, and copies Z values onto matching plan points. The points are then
        /// grouped into columns by X and stored as the first or second grid.
        /// </summary>
        public void ParseCsvToObject(string file, FunctionCode functioncode = FunctionCode.Mapping)
        {
            RefreshImportParameter();
            string[] fileContent;
            // Only "\r\n" splits lines, and blank lines are dropped. A file with other line
            // endings stays one line, and reading the title line throws IndexOutOfRangeException.
            Split(file, "\r\n", out fileContent);
            string[] paramTitle;
            Split(fileContent[0], ",", out paramTitle);

            #region Paramter parse 
            // Known names record their position. Numeric fields fall to default silently, and any
            // other text is logged.
            for (int i = 0; i < paramTitle.Count(); i++)
            {
                switch (paramTitle[i])
                {
                    case "Diameter":
                        mDiameterOrder = i;
                        break;
                    case "DieSize":
                        mDieSizeOrder = i;
                        break;
                    case "CenterShiftX":
                        mCenterShiftXOrder = i;
                        break;
                    case "CenterShiftY":
                        mCenterShiftYOrder = i;
                        break;
                    case "CenterExclusion":
                        mCenterExclusionOrder = i;
                        break;
                    case "EdgeExclusion":
                        mEdgeExclusionOrder = i;
                        break;
                    default:
                        double a;
                        if (!double.TryParse(paramTitle[i], out a))
                        {
                            Log.WriteIfEnabled(LogCategory.Notice, Name, string.Format("The parameter 【{0}】 in the file can not parse. )", paramTitle[i]));
                        }
                        break;
                }
            }

            #endregion
            #region Title parse 

            string[] Title;
            Split(fileContent[1], ",", out Title);

            for (int i = 0; i < Title.Count(); i++)
            {
                switch (Title[i])
                {
                    case "No":
                        mNoOrder = i;
                        break;
                    case "WaferX":
                        mWaferXOrder = i;
                        break;
                    case "WaferY":
                        mWaferYOrder = i;
                        break;
                    case "StagePolarR":
                        mStagePolarROrder = i;
                        break;
                    case "StagePolarRz":
                        mStagePolarRzOrder = i;
                        break;
                    case "ZSetPos":
                        mZSetPosOrder = i;
                        break;
                    case "ZActPos":
                        mZActPosOrder = i;
                        break;
                    case "ZFsPos":
                        mZFsPosOrder = i;
                        break;
                    case "Intensity":
                        mIntensityOrder = i;
                        break;
                    default:
                        Log.WriteIfEnabled(LogCategory.Warning, Name, string.Format("The title 【{0}】 in the file can not parse. )", Title[i]));
                        break;
                }
            }
            #endregion
            // Data starts at the third line. Rows that fail to parse are dropped with a warning.
            for (int i = 2; i < fileContent.Count(); i++)
            {
                MappingPointRecord point = new MappingPointRecord();
                if (ParseRecordStrToObj(fileContent[i], ref point))
                    mMappingRecordFileParse.Add(point);
            }

            // If any present value fails to parse, or SetConfigure rejects the die size, the empty
            // catch keeps the previous geometry for the plan built below.
            try
            {
                double Diameter = 0, DieSize = 0;
                double CenterShiftX = 0, CenterShiftY = 0;
                double CenterExclusion = 0, EdgeExclusion = 0;

                // The local Diameter is read from the DieSize column, whenever the file has one. It
                // is then passed as the die size, because SetConfigure receives mDiameter as the
                // wafer diameter and this value second.
                if (mDieSizeOrder != -1) Diameter = double.Parse(paramTitle[mDieSizeOrder + 1]);
                if (mCenterShiftXOrder != -1) CenterShiftX = double.Parse(paramTitle[mCenterShiftXOrder + 1]);
                if (mCenterShiftYOrder != -1) CenterShiftY = double.Parse(paramTitle[mCenterShiftYOrder + 1]);
                if (mCenterExclusionOrder != -1) CenterExclusion = double.Parse(paramTitle[mCenterExclusionOrder + 1]);
                if (mEdgeExclusionOrder != -1) EdgeExclusion = double.Parse(paramTitle[mEdgeExclusionOrder + 1]);


                SetConfigure(mDiameter, Diameter, CenterShiftX, CenterShiftY, CenterExclusion, EdgeExclusion);
            }
            catch { }

            // saveAllPoints true plans every square grid point, including those inside the
            // exclusion zones, so that file rows there also get a slot.
            PrepareSampleCount(true);  //Repeatibility Use
            // Tolerance for deciding that two wafer coordinates are the same grid node, both when
            // matching rows and when grouping columns.
            double theta = 0.00001;
            // Each plan point takes Z values from the first row matching both coordinates within
            // theta. Points with no matching row keep their zero Z values.
            foreach (MappingPointRecord repeat in mMappingList)
            {
                foreach (MappingPointRecord normal in mMappingRecordFileParse)
                {
                    if (Math.Abs(repeat.WaferCordX - normal.WaferCordX) < theta && Math.Abs(repeat.WaferCordY - normal.WaferCordY) < theta)
                    {
                        repeat.ZActualPos = DeepCopy(normal.ZActualPos);
                        repeat.ZFsPos = DeepCopy(normal.ZFsPos);
                        repeat.ZSetPos = DeepCopy(normal.ZSetPos);
                        repeat.TrippleSigma = DeepCopy(normal.TrippleSigma);
                        repeat.Intensity = DeepCopy(normal.Intensity);
                        repeat.MaxDifference = DeepCopy(normal.MaxDifference);
                        break;
                    }
                }
            }
            // The X comparison is weighted by 2, so records sort by ascending X and, within equal
            // X, by ascending Y.
            mMappingList.Sort((MappingPointRecord x, MappingPointRecord y) => { return x.WaferCordX.CompareTo(y.WaferCordX) * 2 + x.WaferCordY.CompareTo(y.WaferCordY); });



            List<List<MappingPointRecord>> tempMapingListJagged = new List<List<MappingPointRecord>>();
            List<MappingPointRecord> temp = new List<MappingPointRecord>();
            // Consecutive records whose X differs by no more than theta form one column. With X
            // values -10, 0 and 10 and three Y values each, this yields three columns of three. An
            // empty plan yields no columns.
            for (int i = 0; i < mMappingList.Count(); i++)
            {
                if (i > 0 && Math.Abs(mMappingList[i - 1].WaferCordX - mMappingList[i].WaferCordX) > theta)
                {
                    tempMapingListJagged.Add(DeepCopy(temp));
                    temp = new List<MappingPointRecord>();
                }
                temp.Add(DeepCopy(mMappingList[i]));
                //Last Index
                if (i == mMappingList.Count() - 1) tempMapingListJagged.Add(DeepCopy(temp));
            }

            // These header values are parsed with no guard. A file lacking one of the five names
            // reads field 0, a name, and throws FormatException after the grid has already been
            // replaced.
            if (functioncode == FunctionCode.Mapping)
            {
                mMappingListJagged.Clear();
                mMappingListJagged = DeepCopy(tempMapingListJagged);
                ////Update
                mDieSize = double.Parse(paramTitle[mDieSizeOrder + 1]);
                mCenterShiftX = double.Parse(paramTitle[mCenterShiftXOrder + 1]);
                mCenterShiftY = double.Parse(paramTitle[mCenterShiftYOrder + 1]);
                mCenterExclusion = double.Parse(paramTitle[mCenterExclusionOrder + 1]);
                mEdgeExclusion = double.Parse(paramTitle[mEdgeExclusionOrder + 1]);
            }

            else if (functioncode == FunctionCode.SecMapping)
            {
                mMappingListSecJagged.Clear();
                mMappingListSecJagged = DeepCopy(tempMapingListJagged);
                ////Update
                mDieSizeSec = double.Parse(paramTitle[mDieSizeOrder + 1]);
                mCenterShiftXSec = double.Parse(paramTitle[mCenterShiftXOrder + 1]);
                mCenterShiftYSec = double.Parse(paramTitle[mCenterShiftYOrder + 1]);
                mCenterExclusionSec = double.Parse(paramTitle[mCenterExclusionOrder + 1]);
                mEdgeExclusionSec = double.Parse(paramTitle[mEdgeExclusionOrder + 1]);
            }
        }

        /// <summary>
        /// For Dev
        /// </summary>
        /// <param name="filename"></param>
        private void TestMappingResult(string filename)
        {
            List<MappingPointCompensate> templist = new List<MappingPointCompensate>();
            //Export mapping compensate file

            //get save path and file name
            var filename2 = "TestMappingResult" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".csv";
            var path = AppDomain.CurrentDomain.BaseDirectory + "Data\\WSMetrologyData\\";
            var report = path + filename2;


            var sw = File.Open(report, FileMode.Create);
            var sr = new StreamWriter(sw);

            int No = 100;
            double dienum = No;
            double yaxis = 0;
            double xaxis = 0;
            for (int j = 0; j < 101; j++)
            {
                yaxis = (-150 + j / dienum * (300));
                for (int i = 0; i < 101; i++)
                {
                    MappingPointCompensate record = new MappingPointCompensate();
                    xaxis = (-150 + (i / (No * 1.0)) * 300);
                    record.PointInfo.WaferCordX = xaxis;
                    record.PointInfo.WaferCordY = yaxis;
                    if (Math.Pow((xaxis * xaxis + yaxis * yaxis), 0.5) > 150)
                        record.FsCalculate = 0;
                    else // Mapping Result
                        record.FsCalculate = GetFsCalculateValue(record);
                    templist.Add(record);
                }

                string linecontent = "";
                foreach (MappingPointCompensate t in templist)
                {
                    // Values with magnitude up to 1e-6 leave the cell blank, so points outside the
                    // circle and exact zeros look the same in the output.
                    if (Math.Abs(t.FsCalculate) > 0.000001)
                        linecontent += t.FsCalculate.ToString();
                    linecontent += ",";
                }
                sr.WriteLine(linecontent);
                templist.Clear();
            }
            sr.Flush();
            sr.Close();
            sw.Close();
            mMappingDocumentName.Value = report;
            mMappingReportPath.Value = path;
            ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mMappingDocumentName, mMappingReportPath });
        }

        //Data Set Part
        private bool ParseRecordStrToObj(string str, ref MappingPointRecord pointRecord)
        {
            string[] spl1;
            Split(str, ",", out spl1);
            try
            {
                if (mNoOrder != -1)
                    pointRecord.No = int.Parse(spl1[mNoOrder]);
                if (mWaferXOrder != -1)
                    pointRecord.WaferCordX = double.Parse(spl1[mWaferXOrder]);
                if (mWaferYOrder != -1)
                    pointRecord.WaferCordY = double.Parse(spl1[mWaferYOrder]);
                if (mStagePolarROrder != -1)
                    pointRecord.StagePolarDistance = double.Parse(spl1[mStagePolarROrder]);
                if (mStagePolarRzOrder != -1)
                    pointRecord.StagePolarAngle = double.Parse(spl1[mStagePolarRzOrder]);
                if (mZSetPosOrder != -1)
                    pointRecord.ZSetPos = double.Parse(spl1[mZSetPosOrder]);
                if (mZActPosOrder != -1)
                    pointRecord.ZActualPos = double.Parse(spl1[mZActPosOrder]);
                if (mZFsPosOrder != -1)
                    pointRecord.ZFsPos = double.Parse(spl1[mZFsPosOrder]);
                if (mIntensityOrder != -1)
                    pointRecord.Intensity = double.Parse(spl1[mIntensityOrder]);
            }
            catch (Exception e)
            {
                Log.WriteIfEnabled(LogCategory.Warning, mSource, "ParseRecordStrToObj failed, ignore mapping.input:" + str + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Also clears the mapping plan. Column positions go back to -1, so a column missing from
        /// the new file is not read at an old file's position.
        /// </summary>
        private void RefreshImportParameter()
        {
            mMappingRecordFileParse.Clear();
            mMappingList.Clear();
            mNoOrder = -1;
            mWaferXOrder = -1;
            mWaferYOrder = -1;
            mStagePolarROrder = -1;
            mStagePolarRzOrder = -1;
            mZSetPosOrder = -1;
            mZActPosOrder = -1;
            mZFsPosOrder = -1;
            mIntensityOrder = -1;

            mDiameterOrder = -1;
            mDieSizeOrder = -1;
            mCenterShiftXOrder = -1;
            mCenterShiftYOrder = -1;
            mCenterExclusionOrder = -1;
            mEdgeExclusionOrder = -1;
        }
        /// <summary>
        /// Rejects a non-positive step, a range shorter than one step, and a non-positive cycle
        /// count. Start 0, end 10, step 2 passes, while start 0, end 1, step 2 throws. The report
        /// argument is only logged.
        /// </summary>
        public void SetConfigure(Axis axis, double startpos, double endpos, double step, int cycletimes, bool report = true)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SetConfigure >> (Axis:{0}, StartPos:{1}, EndPos:{2}, Step:{3},report:{4} )", axis.ToString(), startpos, endpos, step, report);
            if (step <= 0)
            {
                var errorCode = 0x12001;

                var message = "Message:The Step value must be positive number.\n";
                message += string.Format("ErrorCode:{0:x}", errorCode);
                Log.WriteIfEnabled(LogCategory.Error, Name, message);
                throw new Exception(errorCode.ToString());
            }

            if (Math.Abs(endpos - startpos) < step)
            {
                var errorCode = 0x12001;

                var message = string.Format("Message:The distance between start position:{0} and end position:{1} is smaller than step:{2}.\n", startpos, endpos, step);
                message += string.Format("ErrorCode:{0:x}", errorCode);
                Log.WriteIfEnabled(LogCategory.Error, Name, message);
                throw new Exception(errorCode.ToString());
            }

            if (cycletimes <= 0)
            {
                var errorCode = 0x12001;

                var message = "Message:The value of cycle times must be positive number.\n";
                message += string.Format("ErrorCode:{0:x}", errorCode);
                Log.WriteIfEnabled(LogCategory.Error, Name, message);
                throw new Exception(errorCode.ToString());
            }

            mStartPosition[(int)axis] = startpos;
            mEndPosition[(int)axis] = endpos;
            mStepSize[(int)axis] = step;
            // mCycle is shared by all axes, so the last call sets the pass count for whichever
            // axis is sampled.
            mCycle = cycletimes;
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SetConfigure << (Axis:{0})", axis.ToString());
        }
        /// <summary>
        /// The -100 defaults mean the argument was not supplied, in which case the FS or intensity
        /// field stays 0.
        /// </summary>
        private void AddPointToList(List<PointRecord> list, int no, double setposition, double actualposition, double fsposition = -100, double intensity = -100)
        {
            PointRecord ot = new PointRecord();
            ot.Count = no;
            ot.RectangularSetPos = setposition;
            ot.RectangularActualPos = actualposition;
            if (fsposition != -100)
            {
                ot.RectangularFsPos = fsposition;
            }
            if (intensity != -100)
            {
                ot.Intensity = intensity;
            }
            list.Add(ot);
        }
        /// <summary>
        /// Moves the axis to startpos absolutely, then by relative steps, recording set and actual
        /// position after each move. For Z it also records FS and intensity, and for a distinct
        /// recordaxis it records that axis too.
        /// </summary>
        private void SampleSingleAxPoint(Axis axis, double startpos, double endpos, bool report, Axis recordaxis = Axis.mUnknown)
        {
            Log.WriteIfEnabled(LogCategory.Trace, "StageMetrology", "SampleSingleAxPoint >> (axis:{0}, startpos:{1},  endpos:{2}, count:{3}, RecordAxis:{4})",
                axis.ToString(), startpos, endpos, mCount, recordaxis.ToString());

            // The default recordaxis is mUnknown, so sampling the mUnknown axis itself would throw
            // here.
            if (axis == recordaxis)
            {
                var errorCode = 0x12001;

                var message = string.Format("Message:The motion Axis({0}) and the record Axis({1}) must be different!\n", axis.ToString(), recordaxis.ToString());
                message += string.Format("ErrorCode:{0:x}", errorCode);
                Log.WriteIfEnabled(LogCategory.Error, "StageMetrology", message);
                throw new Exception(errorCode.ToString());
            }
            double start = startpos;
            double end = endpos;
            double step = mStepSize[(int)axis];
            // ncount is the number of points the loop visits: 0 to 10 with step 2 gives 6 points.
            double ncount = Math.Floor(Math.Abs(endpos - startpos) / step) + 1;
            // A descending range is negated so that the start <= end test still works. From 10 to
            // 0 with step 2, step becomes -2, start -10 and end 0.
            if (startpos > endpos)
            {
                step = step * -1.0f;
                start = start * -1.0f;
                end = end * -1.0f;
            }
            ICommandResult result = null;
            bool firstStep = true;
            while (start <= end)
            {
                //pause or abort
                if (mIsAbort)
                {
                    // Abort returns without throwing. ExecuteSampleCalc still computes and saves
                    // the points gathered so far, and Start then answers Rejected.
                    Log.WriteIfEnabled(LogCategory.Warning, Name, "Metrology was aborted.");
                    return;
                }

                if (firstStep)
                {
                    result = mWaferStage.AxisMovePosition(axis, startpos).WaitForCompletion();
                    if (result.Failed)
                    {
                        Log.WriteIfEnabled(LogCategory.Error, Name, result.ErrorCode);
                        throw new Exception(result.ErrorCode);
                    }
                    firstStep = false;
                }
                else
                {
                    result = mWaferStage.AxisMoveRelative(axis, step).WaitForCompletion();

                    if (result.Failed)
                    {
                        Log.WriteIfEnabled(LogCategory.Error, Name, result.ErrorCode);
                        throw new Exception(result.ErrorCode);
                    }
                }

                mCount++;
                // mCount runs across all passes. With 6 points and 2 passes, the 7th point shows 7
                // / 12 × 100 ≈ 58.3 percent.
                mAxisProgressValue[axis].Value = (double)(mCount / (ncount * CycleTimes) * 100.0);
                ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted, new Variable[] { mAxisProgressValue[axis] });
                // After 100 ms, refreshes the reference and feedback positions, which the next
                // lines read from the stage's per-axis variables.
                Thread.Sleep(100);
                mWaferStage.AxisReferencePosition(axis).WaitForCompletion();
                mWaferStage.AxisFeedBackPosition(axis).WaitForCompletion();

                var setpos = (double)mWaferStage.mAxisSetPosition[axis].Value;
                var actpos = (double)mWaferStage.mAxisActualPosition[axis].Value;
                if (axis == Axis.mZAxis)
                {
                    // A failed FS read on Z throws and ends the whole repeatability run.
                    var result_fs = mFocusSensor.MeasurementResult((byte)PeripheralProxy.MeasurementType.CurrentUnitValue).WaitForCompletion();
                    if (result_fs.Failed)
                    {
                        Log.WriteIfEnabled(LogCategory.Error, Name, result_fs.ErrorCode);
                        var errorResult = CommandResults.Failed(result_fs.ErrorCode);
                        var errorCode = 0x12004;
                        var message = string.Format("Message:We can not get the value of FsPos\n", axis.ToString(), recordaxis.ToString());
                        message += string.Format("ErrorCode:{0:x}", errorCode);
                        message += string.Format("ErrorCodeOfMeasurementResult:{0}", errorResult);
                        throw new Exception(errorCode.ToString());
                    }

                    double fs_value = mFocusSensor.mCurrentUnitMeasureResult;

                    double intensity = 0;
                    ICommandResult alignment_result = mSE.GetAlign(false).WaitForCompletion();
                    // An alignment failure is logged, and the intensity is still read.
                    if (alignment_result.Failed) Log.WriteIfEnabled(LogCategory.Error, Name, alignment_result.ErrorCode);
                    intensity = mSE.mIntensityValue;
                    if (report)
                    {
                        AddPointToList(mDataList[(int)axis], mCount, setpos, actpos, fs_value, intensity);
                    }
                }
                else
                {
                    if (report)
                        AddPointToList(mDataList[(int)axis], mCount, setpos, actpos);
                }

                // The second axis is read at the same moment and stored in its own list under the
                // same point number.
                if (recordaxis != Axis.mUnknown)
                {
                    Thread.Sleep(100);
                    mWaferStage.AxisReferencePosition(recordaxis).WaitForCompletion();
                    var setpos2 = (double)mWaferStage.mAxisSetPosition[recordaxis].Value;
                    mWaferStage.AxisFeedBackPosition(recordaxis).WaitForCompletion();
                    var actpos2 = (double)mWaferStage.mAxisActualPosition[recordaxis].Value;
                    if (report)
                        AddPointToList(mDataList[(int)recordaxis], mCount, setpos2, actpos2, -100, -100);

                }
                Log.Write(LogCategory.Debug, Name, string.Format("MoveRange[{0},{1}], No:{2}, SetPos:{3}, ActualPos:{4}, Range[{5},{6}]", startpos, endpos, mCount, setpos, actpos, start, end));
                // The next value comes from the reported set position plus the step, negated on
                // descending runs. Ascending from 0 to 10 in steps of 2, set position 10 gives 12
                // > 10 and stops. Descending, set position 0 gives -(0 - 2) = 2 > 0 and stops,
                // after 6 points in both cases.
                if (step > 0)
                {
                    start = setpos + step;
                }
                else
                {
                    start = -1 * (setpos + step);
                }
            }
            Log.WriteIfEnabled(LogCategory.Trace, "StageMetrology", "SampleSingleAxPoint << (axis:{0})", axis.ToString());
        }
        private void SampleGroupAxPoint(Axis master_ax, Axis slave_ax, bool report)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SampleGroupAxPoint >> (MasterAx:{0}, SlaveAx:{1})", master_ax.ToString(), slave_ax.ToString());
            if (master_ax == slave_ax)
            {
                var errorCode = 0x12001;

                var message = string.Format("Message:The Master Axis({0}) and the Slave Axis({1}) must be different!\n", master_ax.ToString(), slave_ax.ToString());
                message += string.Format("ErrorCode:{0:x}", errorCode);
                Log.WriteIfEnabled(LogCategory.Error, Name, message);
                throw new Exception(errorCode.ToString());
            }
            double start = mStartPosition[(int)slave_ax];
            double end = mEndPosition[(int)slave_ax];
            double step = mStepSize[(int)slave_ax];
            if (mStartPosition[(int)slave_ax] > mEndPosition[(int)slave_ax])
            {
                step = step * -1.0f;
                start = start * -1.0f;
                end = end * -1.0f;
            }
            ICommandResult result = null;
            bool firtstep = true;
            double ma_start = mStartPosition[(int)master_ax];
            double ma_end = mEndPosition[(int)master_ax];
            while (start <= end)
            {
                if (mIsAbort)
                {
                    Log.WriteIfEnabled(LogCategory.Warning, Name, "Metrology was aborted.");
                    return;
                }
                if (firtstep)
                {
                    result = mWaferStage.AxisMovePosition(slave_ax, mStartPosition[(int)slave_ax]).WaitForCompletion();
                    if (result.Failed)
                    {
                        Log.WriteIfEnabled(LogCategory.Error, Name, result.ErrorCode);
                        throw new Exception(result.ErrorCode);
                    }
                    firtstep = false;
                }
                else
                {
                    result = mWaferStage.AxisMoveRelative(slave_ax, step).WaitForCompletion();
                    if (result.Failed)
                    {
                        Log.WriteIfEnabled(LogCategory.Error, Name, result.ErrorCode);
                        throw new Exception(result.ErrorCode);
                    }
                    double temp = ma_start;
                    ma_start = ma_end;
                    ma_end = temp;
                }

                SampleSingleAxPoint(master_ax, ma_start, ma_end, report, slave_ax);
                Thread.Sleep(200);
                mWaferStage.AxisReferencePosition(slave_ax).WaitForCompletion();
                var setpos = (double)mWaferStage.mAxisSetPosition[slave_ax].Value;
                if (step > 0)
                    start = setpos + step;
                else
                    start = -1 * (setpos + step);
            }
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SampleGroupAxPoint << (MasterAx:{0}, SlaveAx:{1})", master_ax.ToString(), slave_ax.ToString());
        }
        /// <summary>
        /// Returns the values stored by the last Calculte for the axis, or 0 if that axis has not
        /// been computed.
        /// </summary>
        public void GetCalcValues(Axis axis, out double average, out double sigma)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "GetCalcValues >> (Axis:{0})", axis.ToString());
            average = mAverage[(int)axis];
            sigma = mSigma[(int)axis];

            Log.WriteIfEnabled(LogCategory.Trace, Name, "GetCalcValues << (Axis:{0}, Average:{1}, Sigma:{2})", axis.ToString(), average, sigma);
        }
        /// <summary>
        /// The FS pair is not per axis. It holds the last Z computation whichever axis is passed.
        /// </summary>
        public void GetCalcValues(Axis axis, out double average, out double sigma, out double fs_average, out double fs_sigma)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, "GetCalcValues >> (Axis:{0})", axis.ToString());
            average = mAverage[(int)axis];
            sigma = mSigma[(int)axis];
            fs_average = mFsAverage;
            fs_sigma = mFsSigma;
            Log.WriteIfEnabled(LogCategory.Trace, Name, "GetCalcValues << (Axis:{0}, Average:{1}, Sigma:{2})", axis.ToString(), average, sigma);
        }
        /// <summary>
        /// Accepts a die size of at least 0.1 and below half the wafer diameter. For diameter 300,
        /// die size 149.9 passes and 150 throws. Shifts and exclusions are stored unchecked.
        /// </summary>
        public void SetConfigure(double waferDiameter, double dieSize, double centerShifX, double centerShifY, double centerExclusion, double edgeExclusion)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, string.Format("SetConfigure -->> (WaferDiameter:{0}, Diesize:{1},CenterShiftX:{2}, CenterShiftY:{3}, CenterExclusion:{4}, EdgeExclusion:{5})",
                waferDiameter, dieSize, centerShifX, centerShifY, centerExclusion, edgeExclusion));
            if (dieSize <= 0)
            {
                var message = "Message:The value of die size must be positive number.\n";
                Log.WriteIfEnabled(LogCategory.Error, Name, message);
                throw new Exception(message.ToString());
            }
            if (dieSize < Math.Pow(10, -1))
            {
                var message = "Message:The value of die size is too small to wafer diameter.\n";
                Log.WriteIfEnabled(LogCategory.Error, Name, message);
                throw new Exception(message.ToString());
            }
            if (dieSize >= waferDiameter / 2)
            {
                var message = "Message:The value of die size is too large to wafer diameter.\n";
                Log.WriteIfEnabled(LogCategory.Error, Name, message);
                throw new Exception(message.ToString());
            }
            mTemDiameter = waferDiameter;
            mTemDieSize = dieSize;
            mTemCenterShiftX = centerShifX;
            mTemCenterShiftY = centerShifY;
            mTemCenterExclusion = centerExclusion;
            mTemEdgeExclusion = edgeExclusion;
            Log.WriteIfEnabled(LogCategory.Trace, Name, "SetConfigure << ");
        }
        /// <summary>
        /// no must be the record's position in the current mapping plan, as ExecutePointMove passes
        /// it.
        /// </summary>
        private void AddPointToList(int no, double setposition, double actualposition, double fsposition, double intensity)
        {
            mMappingList[no].ZSetPos = setposition;
            mMappingList[no].ZActualPos = actualposition;
            mMappingList[no].ZFsPos = fsposition;
            mMappingList[no].Intensity = intensity;
        }
        /// <summary>
        /// Turns die indices into wafer coordinates and tests them against the annulus, skipped
        /// when saveAllPoints is set. The center shift is added only after the test, then the point
        /// goes to stage polar coordinates and is appended. With die 10, diameter 300, edge 5 and
        /// center 20, (1,1) at 14.1 is excluded, (14,3) at 143.2 is kept, and (15,0) at 150 is
        /// beyond 145.
        /// </summary>
        private bool PointSaveJudge(int pointcountx, int pointcounty, bool saveAllPoints)
        {
            bool result = true;
            double x, y, r, phi, ml, ma, thetaplusr, thetaplusphi, centerdistance, limitdistance, limitcentralexclusion;
            x = y = r = phi = ml = ma = thetaplusphi = thetaplusr = centerdistance = limitdistance = limitcentralexclusion = 0;
            MappingPointRecord record = new MappingPointRecord();
            x = pointcountx * mTemDieSize;
            y = pointcounty * mTemDieSize;
            centerdistance = Math.Sqrt(Math.Pow((x), 2.0) + Math.Pow((y), 2.0));
            limitdistance = mTemDiameter / 2.0 - mTemEdgeExclusion - mTemSpotDiameter / 2;
            limitcentralexclusion = mTemCenterExclusion + mTemSpotDiameter / 2;
            if (!saveAllPoints)
            {
                if (centerdistance < limitcentralexclusion || centerdistance > limitdistance)
                {
                    result = false;
                    return result;
                }
            }
            x = x + mTemCenterShiftX;
            y = y + mTemCenterShiftY;
            record.WaferCordX = x;
            record.WaferCordY = y;
            double ph = 0, th = 0;
            // MathLib converts the shifted wafer point to polar form and then to the stage
            // distance and angle that ExecutePointMove sends to Y and Rz.
            MathLib.WSCordCartesianToPolar(x, y, ref ph, ref th);
            MathLib.MoveToZeroPolar(ph, th, 0, ref ml, ref ma);

            record.StagePolarAngle = ma;
            record.StagePolarDistance = ml;
            // The caller increments mCount only after this returns true, so accepted points are
            // numbered 1, 2, 3 and so on.
            record.No = mCount + 1;
            mMappingList.Add(record);
            return result;
        }
        public void MappingListSort(List<MappingPointRecord> listname, string keywords1, string keywords2 = "", string keywords3 = "")
        {
            listname.Sort((MappingPointRecord x, MappingPointRecord y) => { return x.StagePolarDistance.CompareTo(y.StagePolarDistance) * -2 + x.StagePolarAngle.CompareTo(y.StagePolarAngle); });
        }
        /// <summary>
        /// Combines the current point with the completed cycles. With 50 points per cycle, 2
        /// cycles, cycle index 1 and point 10, the result is (10 + 50) × 100 / 100 = 60.
        /// </summary>
        private double GetProgressBarValue()
        {
            double value = ((double.Parse(mCount.ToString()) + CurrentCycle * double.Parse(mSingleCyclePointCount.ToString())) * 100.0) / (double.Parse(mSingleCyclePointCount.ToString()) * Cycles);
            Log.WriteIfEnabled(LogCategory.Trace, Name, string.Format("Now point count is {0}, all point count is {1}, Percnt {2}%", mCount.ToString(), double.Parse(mSingleCyclePointCount.ToString()) * Cycles, value.ToString()));
            return value;
        }
        /// <summary>
        /// Adds to z the first grid's FS at the target minus its FS at the standard position, then
        /// does the same for the second grid when enabled. For z 1.2, target FS 0.05 and standard
        /// FS 0.02, z becomes 1.23. An exception leaves z with whatever was already added.
        /// </summary>
        public void ZPolarCompensate(double targetR, double targetRz, double standardR, double standardRz, ref double z, bool isProcessUsing = true)
        {
            Log.WriteIfEnabled(LogCategory.Trace, Name, string.Format("ZPolarCompensate  ---<<< Message: GoalR={0}, GoalRz={1}, StandardR={2}, StandardRz={3}, Z={4}, ProcessUse={5}", targetR, targetRz, standardR, standardRz, z, isProcessUsing));
            // With no first grid imported either way, z is returned unchanged. In process mode a
            // startup import is required.
            if (!mHasInitializeImportMappingFile && !mHasManualImportMappingFile) return;
            bool status1stmapping = true;
            bool status2ndmapping = true;
            // Process use takes the second grid from the startup import. Manual use needs a manual
            // second import and its selection.
            if (isProcessUsing)
            {
                if (!mHasInitializeImportMappingFile) return;
                if (!mHasInitializeImportSecMappingFile) status2ndmapping = false;
            }
            else
            {
                if (!mHasManualImportSecMappingImportFile || !mSecMappingImportSelect) status2ndmapping = false;
            }


            try
            {
                System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
                stopwatch.Start();
                MappingPointCompensate standpos = new MappingPointCompensate();
                MappingPointCompensate goalpos = new MappingPointCompensate();
                //Cart this point standard and goal point information
                //standard to cart position
                double x1, y1, x3, y3;
                x1 = y1 = x3 = y3 = 0.0;
                // Both positions are turned into wafer Cartesian coordinates, because the grids
                // are indexed by wafer X and Y.
                MathLib.WSPolarToCartesianIgnoreZeroRz(standardR, standardRz, ref x1, ref y1);
                standpos.PointInfo.WaferCordX = x1;
                standpos.PointInfo.WaferCordY = y1;

                //Use target to cart position
                MathLib.WSPolarToCartesianIgnoreZeroRz(targetR, targetRz, ref x3, ref y3);
                goalpos.PointInfo.WaferCordX = x3;
                goalpos.PointInfo.WaferCordY = y3;



                //Let us find out
                //1.Find out first mapping Fs compensation
                if (status1stmapping)
                {
                    double goalFscal = GetFsCalculateValue(goalpos);
                    double stndFscal = GetFsCalculateValue(standpos);
                    // A target value outside ±1 is replaced by the standard value, which makes
                    // this grid's contribution 0.
                    if (goalFscal > 1 || goalFscal < -1)
                    {
                        goalFscal = stndFscal;
                    }
                    double FSComVal = goalFscal - stndFscal;
                    z = z + FSComVal;

                    Log.WriteIfEnabled(LogCategory.Trace, Name, string.Format("ZPolarCompensate  --->>> Message: FSCompensationValue：{0},Goal Z：{1}", FSComVal, z));
                }
                //Second Mapping Compensate
                if (status2ndmapping)
                {
                    double goalFscal = GetFsCalculateValue(goalpos, FunctionCode.SecMapping);
                    double stndFscal = GetFsCalculateValue(standpos, FunctionCode.SecMapping);
                    if (goalFscal > 1 || goalFscal < -1)
                    {
                        goalFscal = stndFscal;
                    }
                    double FSComVal = goalFscal - stndFscal;
                    z = z + FSComVal;

                    Log.WriteIfEnabled(LogCategory.Trace, Name, string.Format("ZPolarSecCompensate  --->>> Message: FSSecCompensationValue：{0},Goal Z：{1}", FSComVal, z));
                }

                stopwatch.Stop();
                Log.WriteIfEnabled(LogCategory.Warning, mSource, "{0}ms - Mapping compensation consume Tims", ((decimal)stopwatch.Elapsed.TotalMilliseconds).ToString());
            }
            catch
            { }

            Log.WriteIfEnabled(LogCategory.Trace, Name, string.Format("ZPolarCompensate  --->>> Message: Z={0}", z));
        }
        /// <summary>
        /// Interpolates the grid's FS at a wafer point. The near index truncates coordinate / die
        /// size toward zero, the far index is one step further out, and each corner is weighted by
        /// its distance. A corner outside the grid returns 0. With die 10, offset 20 and point (23,
        /// -7), the near and far X indices are 22 and 23, the Y indices 20 and 19, and the weights
        /// 0.3 / 0.7 in X and 0.7 / 0.3 in Y.
        /// </summary>
        public double GetFsCalculateValue(MappingPointCompensate Point, FunctionCode function = FunctionCode.Mapping)
        {
            double DieSize = 0;
            if (function == FunctionCode.Mapping)
                DieSize = mDieSize;
            if (function == FunctionCode.SecMapping)
                DieSize = mDieSizeSec;
            //Mapping W/F Coordinate : Point.PointInfo.WaferCordX, Point.PointInfo.WaferCordY.

            ////Use Index of mapping as distribnution cordinate.   
            Point.Index.Xnear = (int)(Point.PointInfo.WaferCordX / DieSize);
            Point.Index.Ynear = (int)(Point.PointInfo.WaferCordY / DieSize);
            int IndexX, IndexY;
            IndexX = IndexY = 0;
            // A coordinate of exactly 0 counts as positive, so the far index is then one step in
            // the positive direction.
            IndexCalculate(Point.PointInfo.WaferCordX, Point.PointInfo.WaferCordY, (int)Point.Index.Xnear, (int)Point.Index.Ynear, ref IndexX, ref IndexY);
            Point.Index.Xfar = IndexX;
            Point.Index.Yfar = IndexY;

            //Basically same as LookUp:
            //Distance Calculate.
            Point.Distance.Xnear = Math.Abs(Point.PointInfo.WaferCordX) - Math.Abs(Point.Index.Xnear * DieSize);
            Point.Distance.Ynear = Math.Abs(Point.PointInfo.WaferCordY) - Math.Abs(Point.Index.Ynear * DieSize);

            //Weight Calculate. (No In&Out Judgement.)
            Point.Weight.Xnear = Point.Distance.Xnear / DieSize;
            Point.Weight.Xfar = 1 - Point.Weight.Xnear;
            Point.Weight.Ynear = Point.Distance.Ynear / DieSize;
            Point.Weight.Yfar = 1 - Point.Weight.Ynear;

            //Mapping Value Query:
            int DieDiameterIndex = (int)(mDiameter / 2 / DieSize);

            Point.Index.Xnear += DieDiameterIndex;
            Point.Index.Ynear += DieDiameterIndex;
            Point.Index.Xfar += DieDiameterIndex;
            Point.Index.Yfar += DieDiameterIndex;

            try
            {
                if (function == FunctionCode.Mapping)
                {
                    Point.FsLookup.XnearYnear = mMappingListJagged[(int)Point.Index.Xnear][(int)Point.Index.Ynear].ZFsPos;
                    Point.FsLookup.XnearYfar = mMappingListJagged[(int)Point.Index.Xnear][(int)Point.Index.Yfar].ZFsPos;
                    Point.FsLookup.XfarYnear = mMappingListJagged[(int)Point.Index.Xfar][(int)Point.Index.Ynear].ZFsPos;
                    Point.FsLookup.XfarYfar = mMappingListJagged[(int)Point.Index.Xfar][(int)Point.Index.Yfar].ZFsPos;
                }
                else if (function == FunctionCode.SecMapping)
                {
                    Point.FsLookup.XnearYnear = mMappingListSecJagged[(int)Point.Index.Xnear][(int)Point.Index.Ynear].ZFsPos;
                    Point.FsLookup.XnearYfar = mMappingListSecJagged[(int)Point.Index.Xnear][(int)Point.Index.Yfar].ZFsPos;
                    Point.FsLookup.XfarYnear = mMappingListSecJagged[(int)Point.Index.Xfar][(int)Point.Index.Ynear].ZFsPos;
                    Point.FsLookup.XfarYfar = mMappingListSecJagged[(int)Point.Index.Xfar][(int)Point.Index.Yfar].ZFsPos;
                }

            }
            catch
            {
                Log.WriteIfEnabled(LogCategory.Notice, Name, "GetFsCalculateValue The Index is Xnear--{0}, Xfar--{1}, Ynear--{2}, Yfar--{3}.", Point.Index.Xnear, Point.Index.Xfar, Point.Index.Ynear, Point.Index.Yfar);
                Log.WriteIfEnabled(LogCategory.Notice, Name, "GetFsCalculateValue CalculateResult Error.");
                //When not in circle, do zero compensation.
                return 0;
            }
            //2D Calculate
            Point.FsCalculate = Point.FsLookup.XnearYnear + Point.Weight.Xnear * (Point.FsLookup.XfarYnear - Point.FsLookup.XnearYnear) + Point.Weight.Ynear * (Point.FsLookup.XnearYfar - Point.FsLookup.XnearYnear);
            Log.WriteIfEnabled(LogCategory.Notice, Name, string.Format("GetFsCalculateValue CalculateResult 2D is {0}", Point.FsCalculate));
            //3D Cal
            Point.FsCalculate = (Point.FsLookup.XnearYnear * Point.Weight.Xfar * Point.Weight.Yfar)
                + (Point.FsLookup.XfarYnear * Point.Weight.Xnear * Point.Weight.Yfar)
                + (Point.FsLookup.XfarYfar * Point.Weight.Xnear * Point.Weight.Ynear)
                + (Point.FsLookup.XnearYfar * Point.Weight.Xfar * Point.Weight.Ynear);
            Log.WriteIfEnabled(LogCategory.Notice, Name, string.Format("GetFsCalculateValue CalculateResult 3D is {0}", Point.FsCalculate));
            return Point.FsCalculate;
        }
        #region  Assist Function
        public void Split(string needsplit, string separator, out string[] aftersplit)
        {
            // RemoveEmptyEntries drops empty pieces, so blank lines and empty CSV fields vanish,
            // and the positions of later fields shift.
            aftersplit = needsplit.Split(new string[] { separator }, StringSplitOptions.RemoveEmptyEntries);
        }
        private void IndexCalculate(double goalx, double goaly, int indexx, int indexy, ref int indexx2, ref int indexy2)
        {
            // Picks the far neighbour in the direction away from the center for each axis. For x =
            // -3 and y = 0, Xfar is Xnear - 1 and Yfar is Ynear + 1.
            if (goalx >= 0 && goaly >= 0)
            {
                indexx2 = indexx + 1;
                indexy2 = indexy + 1;
            }
            else if (goalx < 0 && goaly >= 0)
            {
                indexx2 = indexx - 1;
                indexy2 = indexy + 1;
            }
            else if (goalx < 0 && goaly < 0)
            {
                indexx2 = indexx - 1;
                indexy2 = indexy - 1;
            }
            else if (goalx >= 0 && goaly < 0)
            {
                indexx2 = indexx + 1;
                indexy2 = indexy - 1;
            }
        }
        private void CheckDoubleToInt(ref double checknumber)
        {
            if (Math.Abs(checknumber - (int)checknumber - 1) < 0.01)
            {
                checknumber = (int)checknumber + 1;
            }
            else if (Math.Abs(checknumber - (int)checknumber + 1) < 0.01)
            {
                checknumber = (int)checknumber - 1;
            }
            else if (Math.Abs(checknumber - (int)checknumber) < 0.00001)
            {
                checknumber = (int)checknumber;
            }
        }
        private double ValueQuery(double diesize, double waferdiameter, double CoordinateXorPolardistance, double coordinateYorPolarangle, bool ispolarcoordinates)
        {
            if (ispolarcoordinates)
            {
            }
            else { }
            return 0;
        }
        /// <summary>
        /// Returns true on abort. While paused it polls every 50 ms, returning true if an abort
        /// arrives and false once resumed.
        /// </summary>
        private bool JudgePauseOrAbort()
        {
            bool result = false;
            if (mIsAbort)
            {
                result = true;
                return result;
            }

            while (mIsPause)
            {
                Thread.Sleep(50);
                if (mIsAbort)
                {
                    result = true;
                    return result;
                }
            }
            return result;
        }

        #endregion

        /// <summary>
        /// This function copy the variable deeply.
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                ms.Seek(0, SeekOrigin.Begin);
                retval = xml.Deserialize(ms);
                ms.Dispose();
                ms.Close();
            }
            return (T)retval;
        }

        /// <summary>
        /// Empty names default to config\Mapping.csv and config\MappingSecond.csv under the base
        /// folder. Each file sets its startup flag before parsing and clears it if parsing throws.
        /// An empty first file returns before the second is read, and a missing file throws into
        /// the outer catch, which only logs.
        /// </summary>
        public void MappingConfigureImport(string Mappingfilename, string MappingCompensatefilename)
        {
            try
            {
                if (string.IsNullOrEmpty(Mappingfilename))
                {
                    Mappingfilename = AppDomain.CurrentDomain.BaseDirectory + "config\\Mapping.csv";
                }
                string mapping = null;
                if (!ReadFileContent(Mappingfilename, ref mapping)) { Log.WriteIfEnabled(LogCategory.Warning, mSource, "Mapping file read failed, ignore mapping."); return; }
                mMappingRecordFileParse.Clear();
                mHasInitializeImportMappingFile = true;
                try { ParseCsvToObject(mapping, FunctionCode.Mapping); }
                catch (Exception _e) { Log.WriteIfEnabled(LogCategory.Warning, mSource, "Mapping file parse failed, ignore mapping." + _e.Message); mHasInitializeImportMappingFile = false; }

                //Second Import
                if (string.IsNullOrEmpty(MappingCompensatefilename))
                {
                    MappingCompensatefilename = AppDomain.CurrentDomain.BaseDirectory + "config\\MappingSecond.csv";
                }

                string mappingsecondcompensate = null;
                // An empty second file returns here and keeps the first grid already imported.
                if (!ReadFileContent(MappingCompensatefilename, ref mappingsecondcompensate)) { Log.WriteIfEnabled(LogCategory.Warning, mSource, "Sec mapping file import failed, ignore mapping."); return; }
                mMappingRecordFileParse.Clear();
                mHasInitializeImportSecMappingFile = true;
                try { ParseCsvToObject(mappingsecondcompensate, FunctionCode.SecMapping); }
                catch { Log.WriteIfEnabled(LogCategory.Warning, mSource, "Sec mapping file parse failed, ignore mapping."); mHasInitializeImportSecMappingFile = false; }

                Log.WriteIfEnabled(LogCategory.Debug, "FilMagicECS", "Mapping import complete");
            }
            catch (Exception _e) { Log.WriteIfEnabled(LogCategory.Warning, mSource, "Mapping file parse failed, ignore mapping."); Log.WriteIfEnabled(LogCategory.Notice, mSource, "Mapping file parse failed, reason = " + _e.Message + ", location = " + _e.StackTrace); }
        }

        /// <summary>
        /// Reads config\StressMapping.csv and finds the StageR, StageRz and ZFS columns in the
        /// sixth non-blank line. It parses the following lines, fits them with
        /// MappingCircle.CalculateCoeff and stores the comma-joined coefficients in the
        /// ECS.Metrology.Coe parameter. A missing title leaves its column index at 0.
        /// </summary>
        public void StressMappingConfigureImport()
        {
            try
            {
                string filename = AppDomain.CurrentDomain.BaseDirectory + "config\\StressMapping.csv";
                if (!File.Exists(filename)) { Log.WriteIfEnabled(LogCategory.Warning, mSource, "StressMapping file not Exist, ignore mapping."); return; }

                StreamReader sr = new StreamReader(filename);

                string filecontent = sr.ReadToEnd().TrimStart();


                if (string.IsNullOrEmpty(filecontent))
                {
                    string message = null;
                    message += "Message:The File in address {0} is null.\n";
                    message += "Message:Please check the file you choose.\n";
                    message += "Message:It should be a standard mapping file.\n";
                    var errorCode = 0x12008;
                    message += string.Format("ErrorCode:{0:x}", errorCode);
                    Log.WriteIfEnabled(LogCategory.Error, mSource, message);

                }
                else
                    try
                    {
                        string[] filecontentsplit;
                        Split(filecontent, "\r\n", out filecontentsplit);
                        List<double> stressparam_x = new List<double>();
                        List<double> stressparam_y = new List<double>();
                        List<double> stressparam_z = new List<double>();
                        string[] title;
                        int anglecheker = 0;
                        int disancecheker = 0;
                        int fscheker = 0;
                        // Blank lines were already removed by Split, so index 5 counts non-blank
                        // lines only.
                        Split(filecontentsplit[5], ",", out title);
                        for (int i = 0; i < title.Length; i++)
                        {
                            if (title[i].Equals("StageR")) { anglecheker = i; }
                            if (title[i].Equals("StageRz")) { disancecheker = i; }
                            if (title[i].Equals("ZFS")) { fscheker = i; }
                        }

                        for (int i = 6; i < filecontentsplit.Length; i++)
                        {
                            string[] each;
                            Split(filecontentsplit[i], ",", out each);
                            stressparam_x.Add(double.Parse(each[anglecheker]));
                            stressparam_y.Add(double.Parse(each[disancecheker]));
                            stressparam_z.Add(double.Parse(each[fscheker]));

                        }

                        double[] coef = MappingCircle.CalculateCoeff(stressparam_x.ToArray(), stressparam_y.ToArray(), stressparam_z.ToArray());
                        string coefstr = "";
                        // Each coefficient is followed by a comma, so three coefficients a, b and
                        // c are stored as "a,b,c,".
                        foreach (var ww in coef) { coefstr += ww + ","; }
                        string[] setNameArray = { "ECS.Metrology.Coe" };
                        string[] valueArray = { coefstr };
                        ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.SetParameterValues(setNameArray, valueArray);

                    }
                    catch (Exception e)
                    {
                        Log.WriteIfEnabled(LogCategory.Error,
                       mSource, e.Message);
                    }

                sr.Close();
            }
            catch (Exception _e)
            {
                Log.WriteIfEnabled(LogCategory.Warning, mSource, "StressMapping file parse failed, ignore mapping." + _e.Message);
            }
        }
        /// <summary>
        /// Same file and layout, but it reads the PointX, PointY and ZFS columns into the static
        /// lists. Each call appends, and a row that fails to parse stops the loop with the earlier
        /// rows already added.
        /// </summary>
        public void StressNewMappingConfigureImport()
        {
            try
            {
                string filename = AppDomain.CurrentDomain.BaseDirectory + "config\\StressMapping.csv";
                if (!File.Exists(filename)) { Log.WriteIfEnabled(LogCategory.Warning, mSource, "StressMapping file not exists. Ignore mapping."); return; }
                StreamReader sr = new StreamReader(filename);
                string filecontent = sr.ReadToEnd().TrimStart();
                if (string.IsNullOrEmpty(filecontent))
                {
                    string message = null;
                    message += "Message: The file in address is null.\n";
                    message += "Message: Please check the file you chose.\n";
                    message += "Message: It should be a standard mapping file.\n";
                    var errorCode = 0x12008;
                    message += string.Format("ErrorCode:{0:x}", errorCode);
                    Log.WriteIfEnabled(LogCategory.Error, mSource, message);
                    sr.Close();
                }
                else
                {
                    try
                    {
                        string[] filecontentsplit;
                        Split(filecontent, "\r\n", out filecontentsplit);
                        string[] title;
                        int anglecheker = 0;
                        int disancecheker = 0;
                        int fscheker = 0;
                        Split(filecontentsplit[5], ",", out title);
                        for (int i = 0; i < title.Length; i++)
                        {
                            if (title[i].Equals("PointX")) { anglecheker = i; }
                            if (title[i].Equals("PointY")) { disancecheker = i; }
                            if (title[i].Equals("ZFS")) { fscheker = i; }
                        }
                        for (int i = 6; i < filecontentsplit.Length; i++)
                        {
                            string[] each;
                            Split(filecontentsplit[i], ",", out each);
                            stressmapping_x.Add(double.Parse(each[anglecheker]));
                            stressmapping_y.Add(double.Parse(each[disancecheker]));
                            stressmapping_zfs.Add(double.Parse(each[fscheker]));
                        }
                    }
                    catch (Exception e)
                    {
                        Log.WriteIfEnabled(LogCategory.Error, mSource, e.Message);
                    }

                    sr.Close();
                }
            }
            catch (Exception _e)
            {
                Log.WriteIfEnabled(LogCategory.Warning, mSource, "StressMapping file parse failed. Ignore mapping." + _e.Message);
            }
        }
        /// <summary>
        /// Sets mFirstPoint back to true, so the next compensated mapping point again records the
        /// reference position.
        /// </summary>
        public void ParameterInitialize()
        {
            mFirstPoint = true;
        }

        /// <summary>
        /// Reads the whole file with Encoding.Default and trims leading whitespace. It returns
        /// false with an error log for empty content, while a missing file makes StreamReader throw
        /// to the caller.
        /// </summary>
        private bool ReadFileContent(string filename, ref string content)
        {
            bool result = true;
            StreamReader file = new StreamReader(filename, Encoding.Default);
            content = file.ReadToEnd().TrimStart();
            file.Close();
            if (string.IsNullOrEmpty(content))
            {
                string message = null;
                message += "Message:The File in address {0} is null.\n";
                message += "Message:Please check the file you choose.\n";
                message += "Message:It should be a standard mapping file.\n";
                var errorCode = 0x12008;
                message += string.Format("ErrorCode:{0:x}", errorCode);
                Log.WriteIfEnabled(LogCategory.Error, mSource, message);
                result = false;
            }
            return result;
        }
    }

}
