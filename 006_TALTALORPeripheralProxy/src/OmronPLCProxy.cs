/*
 * Wraps a PLC as a framework component that connects, disconnects and reads PLC addresses through
 * queued commands, and publishes the readings as data variables. Notification services registered
 * at startup call the public command methods, wait for their results and post an OK or Failed
 * response to the request. The Perform methods run inside those commands: they call the driver
 * through PLCDriver, set the connection variable and module state, and trigger the
 * operation-completed event. Each time the service loop runs while the module is Idle, it reads a
 * fixed set of registers, scales them into temperature, pressure and flow variables, and raises a
 * light-tower warning when the controlled air-shower temperature drifts from the configured set
 * value. The driver is created on first use and recreated whenever the simulation mode changes.
 */
using System;
using System.Collections.Generic;

using Cimetrix.CimControlFramework.Common.Commands;
using Cimetrix.CimControlFramework.Configuration;
using Cimetrix.CimControlFramework.Data;
using Cimetrix.CimControlFramework.Notifications;

using Cimetrix.Library;

using TALTALOR.Common.Base;
using TALTALOR.Common.BaseComponents;
using TALTALOR.Common.Equipment;
using TALTALOR.Common.Logging;

namespace TALTALOR.PeripheralProxy
{
    public partial class OmronPLCProxy : BaseComponent
    {
        #region Constructors
        /// <summary>
        /// Reads the set value and the warning and error windows from configuration, with 23.0, 1.0
        /// and 2.0 as defaults. It also sets the create flag so that the first PLCDriver access
        /// builds a driver whatever the mode.
        /// </summary>
        public OmronPLCProxy(String name,BaseLightTower lighttower, String classRealName, String classSimName)
            : base(name)
        {
            mSetValue = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue
                ("ECS.TempSensor.SetValue", 23.0);
            mWarningWindow = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue
                ("ECS.TempSensor.Warning", 1.0);

            mErrorWindow = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue
                            ("ECS.TempSensor.Error", 2.0);

            mlightTower = lighttower;

            // ServiceState waits up to this period after each poll, so register values refresh
            // roughly every two seconds plus read time.
            NominalServicePeriod = TimeSpan.FromMilliseconds(2000);

            mClassSimName = classSimName;
            mClassRealName = classRealName;

            mCreateNewDriverObject = true;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// ReadParamAuto calls its warning method, so it must be non-null once polling starts.
        /// </summary>
        public BaseLightTower mlightTower;

        /// <summary>
        /// Holds the raw text of the last on-demand read. The ReadSensor service answers from this
        /// value and does not read the PLC again.
        /// </summary>
        public DataVariable mReadValue { get; private set; }
        public DataVariable mTemperatureOfAirShowerFab { get; private set; }
        public DataVariable mTemperatureOfAirShowerCtrl { get; private set; }
        public DataVariable mTemperatureOfWaterFab { get; private set; }
        public DataVariable mTemperatureOfWaterAirShowerIn { get; private set; }
        public DataVariable mTemperatureOfWaterAirShowerOut { get; private set; }
        public DataVariable mPressureOfWaterFab { get; private set; }
        public DataVariable mFlowOfWaterFab { get; private set; }

        #endregion

        #region Private Properties
        /// <summary>
        /// Type name passed to ObjCreator when the mode is Real; the next property holds the one
        /// used in Sim mode.
        /// </summary>
        private string mClassRealName { get; set; }
        private string mClassSimName { get; set; }
        /// <summary>
        /// True when the next PLCDriver access must build a new driver even if one exists.
        /// </summary>
        private bool mCreateNewDriverObject { get; set; }

        #endregion

        #region Private Pro

        /// <summary>
        /// Mode the current driver was built for; each PLCDriver access compares it with mSimMode.
        /// </summary>
        private SimModeEnum mPLCSimMode = SimModeEnum.Sim;
        private OmronPLCDriverInterface mPLCDriver;

        /// <summary>
        /// The set value is overwritten in the constructor and re-read on every poll. The warning
        /// window keeps the value read in the constructor.
        /// </summary>
        private double mSetValue = 23;
        private double mWarningWindow = 1;
        private double mErrorWindow = 2;

        /// <summary>
        /// Returns the driver for the current simulation mode and creates it when needed. If
        /// creation throws, it logs and returns null; callers then get a NullReferenceException,
        /// which their catch blocks turn into a failed result.
        /// </summary>
        public OmronPLCDriverInterface PLCDriver
        {
            get
            {
                //判断SIM是否改变
                if (this.mPLCSimMode != mSimMode)
                {
                    // A mode change in either direction forces a rebuild, because the old driver
                    // came from the other class name.
                    mCreateNewDriverObject = true;
                }

                this.mPLCSimMode = mSimMode;

                //创建PLC实例
                try
                {
                    // This fixed type name is used only when the mode is neither Real nor Sim.
                    string vInstanceName = "TALTALOR.Peripheral.SIEMENS.PLC.PLCDriver,TALTALOR.Peripheral.Omron";
                    if (mPLCSimMode == SimModeEnum.Real)
                    {
                        vInstanceName = mClassRealName;
                    }
                    else if (mPLCSimMode == SimModeEnum.Sim)
                    {
                        vInstanceName = mClassSimName;
                    }

                    //为true时 说明PLC仿真被修改 需要创建
                    if (this.mCreateNewDriverObject)
                    {
                        // The flag is cleared only after a successful create, so a create that
                        // throws is retried on the next access.
                        mPLCDriver = (OmronPLCDriverInterface)ObjCreator.CreateObject(vInstanceName);
                        mCreateNewDriverObject = false;
                    }
                    else if (mPLCDriver == null)
                    {
                        // Covers a driver that is missing while no rebuild was requested.
                        mPLCDriver = (OmronPLCDriverInterface)ObjCreator.CreateObject(vInstanceName);
                    }
                }
                catch (Exception vex)
                {
                    // The previously held driver object stays in mPLCDriver, but this access still
                    // returns null.
                    Log.WriteIfEnabled(LogCategory.Error, Name, "Create PLC object failed,"
                     + vex.Message);

                    return null;
                }
                return this.mPLCDriver;
            }

        }
        #endregion

        #region Notify Methods
        /// <summary>
        /// 连接PLC
        /// </summary>
        private void ConnectServer(object sender, RequestPostedEventArgs e)
        {
            // Runs the connect command synchronously on the notification callback through
            // WaitForCompletion. It maps the result onto a Response for the posted request and
            // carries the command's error code, such as 15002, on failure.
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "ConnectServer--->>>");
            Response vResponse = null;
            Request request = e.Request;
            ICommandResult vResult = ConnectServer().WaitForCompletion();
            //command fialed
            if (vResult.Failed)
            {

                Log.WriteIfEnabled(LogCategory.Error, Name, "ConnectServer Failed,"
                      + "error code:{0}--->>>", vResult.ErrorCode);

                vResponse = new Response(e.Request, ResponseCode.Failed, vResult.ErrorCode);
                ServiceLocator<INotificationClientService, NotificationClientService>.
                    Service.PostResponse(vResponse);
                return;
            }
            vResponse = new Response(e.Request, ResponseCode.OK, String.Empty);
            ServiceLocator<INotificationClientService, NotificationClientService>.
                Service.PostResponse(vResponse);

            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "ConnectServer---<<<");
        }

        /// <summary>
        ///断开与PLC连接
        /// </summary>
        private void DisConnectServer(object sender, RequestPostedEventArgs e)
        {
            // Same pattern as the connect handler; a failed disconnect command normally reports
            // code 15004.
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "DisConnectServer --->>>");
            Response vResponse = null;
            Request request = e.Request;
            ICommandResult vResult = this.DisConnectServer().
                WaitForCompletion();
            //command fialed
            if (vResult.Failed)
            {
                Log.WriteIfEnabled(LogCategory.Error, Name, "DisConnectServer Failed,"
                      + "error code:{0}---<<<", vResult.ErrorCode);
                vResponse = new Response(e.Request, ResponseCode.Failed, vResult.ErrorCode);
                ServiceLocator<INotificationClientService, NotificationClientService>.
                    Service.PostResponse(vResponse);
                return;
            }

            vResponse = new Response(e.Request, ResponseCode.OK, String.Empty);
            ServiceLocator<INotificationClientService, NotificationClientService>.
                Service.PostResponse(vResponse);
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "DisConnectServer ---<<<");
        }

        /// <summary>
        /// Answers with the text stored by the last PerformReadSensor, under the key "ReadSensor",
        /// without queuing a new read.
        /// </summary>
        private void ReadSensor(object sender, RequestPostedEventArgs e)
        {
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "ReadSensor --->>>");
            Response vResponse = null;
            Dictionary<string, string> additionalData = new Dictionary<string, string>();
            Request request = e.Request;

            try
            {
                
                additionalData.Add("ReadSensor", Convert.ToString(mReadValue.Value));
                vResponse = new Response(e.Request, ResponseCode.OK, string.Empty, additionalData);
                ServiceLocator<INotificationClientService, NotificationClientService>.
                    Service.PostResponse(vResponse);
            }
            catch (DeviceException ex)
            {
                // Only a DeviceException is caught here, and in that case no response is posted
                // for the request.
                Log.WriteExceptionCatch(Name, ex);
            }
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "ReadSensor ---<<<");
        }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// 连接PLC
        /// </summary>
        /// <returns></returns>
        public ICommandProxy ConnectServer()
        {
            // enqueue command
            return EnqueueCommand(() =>
            {
                // Queues the connect under the command name "ConnectServer". Callers block on the
                // returned proxy when they need the result, as the notification handler does.
                return this.PerformConnectServer();
            }, "ConnectServer");
        }

        /// <summary>
        /// 断开与PLC连接
        /// </summary>
        /// <returns></returns>
        public ICommandProxy DisConnectServer()
        {
            return EnqueueCommand(() =>
            {
                // Queued under the command name "DISConnectServer"; the result comes from
                // PerformDisConnectServer.
                return this.PerformDisConnectServer();
            }, "DISConnectServer");
        }

        /// <summary>
        /// 读取传感器
        /// </summary>
        /// <returns></returns>
        public ICommandProxy ReadSensor(string dbAdress,string datatype)
        {
            return EnqueueCommand(() =>
            {
                // The address and data type reach the driver unchecked. The command is queued
                // under the name "ReadDouble", although the driver returns text.
                return this.PerformReadSensor(dbAdress,datatype);
            }, "ReadDouble");
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// 连接PLC真正实现
        /// </summary>
        /// <returns></returns>
        protected ICommandResult PerformConnectServer()
        {
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "PerformConnectServer--->>>");

            // 检查PLC是否已经连接
            try
            {
                // When a connection already exists, an Initializing module disconnects and then
                // reconnects, so initialization always starts from a fresh connection. In any
                // other state the call succeeds at once and leaves the driver and the module state
                // alone. The cast throws if the variable holds no boolean, and the general catch
                // turns that into failure 15002.
                if ((bool)mIsConnected.Value == true)
                {
                    if (mModuleState == CustomModuleState.Initializing)
                    {
                        PLCDriver.DisConnectServer();
                    }
                    else
                    {
                        return CommandResults.Succeeded;
                    }
                }
                
                // 连接PLC
                PLCDriver.ConnectServer();

                // Communication established
                ServiceLocator<IDataClientService, DataClientService>.Service.SetVariable(mIsConnected, true);

                // The event fires only after the connection variable is set to true, so listeners
                // see the new state.
                ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted);

                // Idle is the state in which ServiceState starts its background polling.
                SetModuleState(CustomModuleState.Idle);
            }
            catch (DeviceException vex)
            {
                Log.WriteIfEnabled(LogCategory.Error, Name, "PerformConnectServer Failed,"
                      + "error:{0} ---<<<", vex.Message);

                // Faulted stops background polling until a later initialize reconnects and sets
                // Idle.
                SetModuleState(CustomModuleState.Faulted);

                return CommandResults.Failed(15002.ToString());
            }
            catch (Exception vex)
            {
                Log.WriteIfEnabled(LogCategory.Error, Name, "PerformConnectServer Failed,"
                      + "error:{0} ---<<<", vex.Message);

                SetModuleState(CustomModuleState.Faulted);

                return CommandResults.Failed(15002.ToString());
            }

            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "PerformConnectServer ---<<<");
            return CommandResults.Succeeded;
        }

        /// <summary>
        /// 断开PLC真正实现
        /// </summary>
        /// <returns></returns>
        protected ICommandResult PerformDisConnectServer()
        {
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "PerformDisConnectServer--->>>");

            try
            {
                // 断开PLC
                PLCDriver.DisConnectServer();

                // The variable is cleared only after the driver call returns. A successful
                // disconnect leaves the module state unchanged; only a failure sets Faulted and
                // returns 15004.
                ServiceLocator<IDataClientService, DataClientService>.Service.SetVariable(mIsConnected, false);

                ServiceLocator<IDataClientService, DataClientService>.Service.TriggerEvent(mOperateCompleted);
            }
            catch (Exception vex)
            {
                Log.WriteIfEnabled(LogCategory.Error, Name, "PerformDisConnectServer Failed,"
                      + "error:{0} ---<<<", vex.Message);

                SetModuleState(CustomModuleState.Faulted);

                return CommandResults.Failed(15004.ToString());
            }

            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "PerformDisConnectServer ---<<<");
            return CommandResults.Succeeded;
        }

        /// <summary>
        /// 读取传感器温度
        /// </summary>
        /// <returns></returns>
        protected ICommandResult PerformReadSensor(string dbAdress,string datatype)
        {
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "PerformReadSensor --->>>");
            try
            {
                // CheckState is the base component's gate. A failed result is returned as it is,
                // before the state changes to Busy.
                ICommandResult vCheckResult = this.CheckState();
                if (vCheckResult.Failed)
                {
                    Log.WriteIfEnabled(LogCategory.Error, Name, "PerformReadSensor Failed,"
                       + "error{0}---<<<", vCheckResult);
                    return vCheckResult;
                }

                // While the state is Busy, ServiceState skips polling and PerformInitialize
                // returns at once, so neither touches the driver during this read.
                SetModuleState(CustomModuleState.Busy);
                using (LogEntryExit vlogEntryExit = new LogEntryExit())
                {
                    string vResultValue = PLCDriver.ReadSensor(dbAdress, datatype);
                    // The driver text is stored as it arrives, without parsing. The event carries
                    // mReadValue so listeners receive the new value.
                    mReadValue.Value = vResultValue;
                    // 成功读值
                    ServiceLocator<IDataClientService, DataClientService>.Service
                    .TriggerEvent(mOperateCompleted, mReadValue);
                }

                // Both catches below set Faulted and return 15009, so one failed read stops
                // background polling until the module is initialized again.
                SetModuleState(CustomModuleState.Idle);
            }
            catch (DeviceException vex)
            {
                Log.WriteIfEnabled(LogCategory.Error, Name,
                    "PerformReadSensor Failed,error:{0}---<<<", vex.Message);
                SetModuleState(CustomModuleState.Faulted);

                return CommandResults.Failed(15009.ToString());
            }
            catch (Exception vex)
            {
                Log.WriteIfEnabled(LogCategory.Error, Name, "PerformReadSensor Failed,"
                      + "error:{0} ---<<<", vex.Message);
                SetModuleState(CustomModuleState.Faulted);

                return CommandResults.Failed(15009.ToString());
            }

            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "PerformReadSensor ---<<<");
            return CommandResults.Succeeded;
        }

        protected override void CreateVariables()
        {
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "CreateVariables --->>>");

            // The string variable starts null and the seven double variables start at 0. They keep
            // those values until the first read or poll.
            mReadValue = new DataVariable(Name, "ReadString", DataType.String,
                "ReadString Result");
            mReadValue.Value = null;

            mTemperatureOfAirShowerFab = new DataVariable(Name, "TemperatureOfAirShowerFab", DataType.Double,
                "mTemperatureOfAirShowerFab Result");
            mTemperatureOfAirShowerFab.Value = 0d;

            mTemperatureOfAirShowerCtrl = new DataVariable(Name, "TemperatureOfAirShowerCtrl", DataType.Double,
                "mTemperatureOfAirShowerCtrl Result");
            mTemperatureOfAirShowerCtrl.Value = 0d;

            mTemperatureOfWaterFab = new DataVariable(Name, "TemperatureOfWaterFab", DataType.Double,
                "mTemperatureOfWaterFab Result");
            mTemperatureOfWaterFab.Value = 0d;

            mTemperatureOfWaterAirShowerIn = new DataVariable(Name, "TemperatureOfWaterAirShowerIn", DataType.Double,
                "mTemperatureOfWaterAirShowerIn Result");
            mTemperatureOfWaterAirShowerIn.Value = 0d;

            mTemperatureOfWaterAirShowerOut = new DataVariable(Name, "TemperatureOfWaterAirShowerOut", DataType.Double,
                "mTemperatureOfWaterAirShowerOut Result");
            mTemperatureOfWaterAirShowerOut.Value = 0d;

            mPressureOfWaterFab = new DataVariable(Name, "PressureOfWaterFab", DataType.Double,
                "mPressureOfWaterFab Result");
            mPressureOfWaterFab.Value = 0d;

            mFlowOfWaterFab = new DataVariable(Name, "FlowOfWaterFab", DataType.Double,
                "mFlowOfWaterFab Result");
            mFlowOfWaterFab.Value = 0d;


            // 注册变量
            ServiceLocator<IDataClientService, DataClientService>.Service.RegisterVariables(mReadValue, 
                mTemperatureOfAirShowerFab, mTemperatureOfAirShowerCtrl, mTemperatureOfWaterFab,
                mTemperatureOfWaterAirShowerIn, mTemperatureOfWaterAirShowerOut,
                mPressureOfWaterFab, mFlowOfWaterFab);

            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "CreateVariables ---<<<");

            base.CreateVariables();
        }

        /// <summary>
        /// 注册各种服务
        /// </summary>
        protected override void RegisterNotificationServiceServices()
        {
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "RegisterNotificationServiceServices--->>>");
            using (LogEntryExit vlogEntryExit = new LogEntryExit())
            {
                ServiceLocator<INotificationClientService, NotificationClientService>.Service
                    .RegisterService(Name, "ConnectServer",
                   ServiceComponentLocation.None, "ConnectServer",
                   this.ConnectServer);

                // The service is registered under the name "DisConnectSerVer" with that exact
                // spelling, so requests must use it; the fourth argument reads "DisConnectServer".
                ServiceLocator<INotificationClientService, NotificationClientService>.Service
                   .RegisterService(Name, "DisConnectSerVer",
                   ServiceComponentLocation.None, "DisConnectServer",
                   this.DisConnectServer);

                ServiceLocator<INotificationClientService, NotificationClientService>.Service
                    .RegisterService(Name, "ReadSensor",
                       ServiceComponentLocation.None, "ReadSensor",
                       this.ReadSensor);

                // The base services are registered after the three added here, inside the same
                // entry/exit log scope.
                base.RegisterNotificationServiceServices();
            }

            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "RegisterNotificationServiceServices---<<<");
        }

        protected override ICommandResult PerformInitialize()
        {
            // While Busy, initialize returns success without reconnecting, so a read that is
            // running is not disturbed.
            if (!mModuleState.Equals(CustomModuleState.Busy))//如果不为获取数据 这状态转为Initializing
            {
                SetModuleState(CustomModuleState.Initializing);
                try
                {
                    // PerformConnectServer catches its own exceptions and returns a result, so its
                    // failure (the module Faulted) is returned here. It runs while the state is
                    // Initializing, which forces a reconnect.
                    ICommandResult vConnectResult = this.PerformConnectServer();
                    // A failed connect returns its own result, normally 15002, and the base
                    // initialization is skipped.
                    if (vConnectResult.Failed) return vConnectResult;
                    base.PerformInitialize();
                }
                catch (DeviceException vex)
                {
                    Log.WriteIfEnabled(LogCategory.Error, Name, "PerformInitialize Failed, " +
                                          "Exception:{0} ---<<<", vex.Message);
                    SetModuleState(CustomModuleState.Faulted);
                    // A DeviceException's own code becomes the result. Other exceptions return
                    // 15001 without setting Faulted.
                    int vexCode = vex.mExceptionCode;
                    return CommandResults.Failed(vexCode.ToString());

                }
                catch (Exception vex)
                {
                    Log.WriteIfEnabled(LogCategory.Error, Name, "PerformInitialize Failed, " +
                                          "Exception:{0} ---<<<", vex.Message);
                    int vexCode = 15001;
                    return CommandResults.Failed(vexCode.ToString());
                }

                // Idle is set only after both the connect and the base initialization have run
                // without throwing.
                SetModuleState(CustomModuleState.Idle);
            }
            return CommandResults.Succeeded;
        }

        protected override ICommandResult PerformShutdown()
        {
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "PerformShutdown --->>>");

            ICommandResult vResult = null;
            // NotInitialized marks a completed shutdown, so a repeated shutdown returns success
            // without disconnecting again.
            if (mModuleState.Equals(CustomModuleState.NotInitialized))
            {
                return CommandResults.Succeeded;
            }

            try
            {
                // A failed disconnect or base shutdown leaves the module as it is, so a later
                // shutdown tries again.
                vResult = this.PerformDisConnectServer();
                // A failed disconnect returns its 15004 result before the base shutdown runs.
                if (vResult.Failed) return vResult;
                vResult = base.PerformShutdown();
                if (vResult.Failed)
                {
                    Log.WriteIfEnabled(LogCategory.Error, Name, "PerformShutdown Failed, " +
                                          "Exception:{0} ---<<<", vResult.ErrorCode);
                    return vResult;
                }
                // The state is set directly rather than through SetModuleState. On success the
                // method returns the base shutdown's result.
                mModuleState = CustomModuleState.NotInitialized;

            }
            catch (DeviceException vex)
            {
                Log.WriteIfEnabled(LogCategory.Error, Name, "PerformShutdown Failed, "
                    + "Exception:{0} ---<<<", vex.mMessage);

                // The DeviceException's own code is returned, and the module state is left
                // unchanged.
                return CommandResults.Failed(vex.mExceptionCode.ToString());
            }
            catch (Exception vex)
            {
                Log.WriteIfEnabled(LogCategory.Error, Name, "PerformShutdown Failed, "
                    + "Exception:{0} ---<<<", vex.Message);

                return CommandResults.Failed(15003.ToString());
            }
            Log.WriteIfEnabled(LogCategory.OUTPUT, Name, "PerformShutdown ---<<<");

            return vResult;
        }
        #endregion

        #region Downline Task
        /// <summary>
        /// 后台自动读取参数
        /// </summary>
        protected override void ServiceState()
        {
            // Reads run only in Idle. In Busy, Faulted, Initializing or NotInitialized the loop
            // skips them but still waits and calls the base scan.
            if (mModuleState == CustomModuleState.Idle)//当前模块状态为Idle
            {
                try
                {
                    ReadParamAuto();
                }
                catch (Exception ex)
                {
                    // A failed cycle is logged under OUTPUT rather than Error, and the next cycle
                    // simply tries again.
                    Log.WriteIfEnabled(LogCategory.OUTPUT, Name,
                        "ServiceState error = " + ex.Message + " ---<<<");
                }

            }
            // WaitOne returns early if ThreadEvent is signalled and otherwise after
            // NominalServicePeriod. The false argument means the synchronization context is not
            // exited.
            ThreadEvent.WaitOne(NominalServicePeriod, false);
            base.ServiceState();//状态扫描
        }

        private void ReadParamAuto()
        {

            // The registers are read as integers and scaled by fixed divisors; for temperatures a
            // raw 23500 becomes 23.5.
            mTemperatureOfAirShowerFab.Value = ReadPLCParam("D3012") / 1000.0;
            mTemperatureOfAirShowerCtrl.Value = ReadPLCParam("D3008") / 1000.0;
            // The set value is re-read on every cycle, so a configuration change takes effect at
            // the next poll without a restart.
            mSetValue = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue
                ("ECS.TempSensor.SetValue", 23.0);

            // The comparison is strict. With a set value of 23.0 and a window of 1.0, a reading of
            // 24.5 deviates by 1.5 and warns, while 24.0 deviates by exactly 1.0 and does not. The
            // warning is raised again on every cycle while the deviation lasts, and nothing here
            // clears it.
            if (Math.Abs((double)mTemperatureOfAirShowerCtrl.Value - mSetValue) > mWarningWindow)
            {
                Log.WriteIfEnabled(LogCategory.OUTPUT, Name,
                    $"Now temperature {(double)mTemperatureOfAirShowerCtrl.Value}, set Value {mSetValue}, warning window {mWarningWindow}, Set Warning");
                mlightTower.SetLightTowerWarning();
            }

            mTemperatureOfWaterFab.Value = ReadPLCParam("D3014") / 1000.0;
            mTemperatureOfWaterAirShowerIn.Value = ReadPLCParam("D3014") / 1000.0;
            mTemperatureOfWaterAirShowerOut.Value = ReadPLCParam("D3014") / 1000.0;
            // Pressure is published as the raw register value. Flow is divided by 100, so a raw
            // 1234 becomes 12.34.
            mPressureOfWaterFab.Value = ReadPLCParam("D3110");
            mFlowOfWaterFab.Value = ReadPLCParam("D3054") / 100.0;


            //FactoryVacuumValue  FactoryPressureValue
            var factoryVacuumValue = new DataVariable("WaferStage", "FactoryVacuum",
                     DataType.Double, "Factory Vacuum value.");
            // These two variables are created anew on each cycle under the component name
            // "WaferStage" and are not registered here, so they reach listeners only through the
            // event below. Division by 10 turns a raw 815 into 81.5.
            factoryVacuumValue.Value = ReadPLCParam("D3118") / 10.0;

            var factoryPressureValue = new DataVariable("WaferStage", "FactoryPressure",
                     DataType.Double, "Factory Pressure value.");
            factoryPressureValue.Value = ReadPLCParam("D3114") / 10.0;

            // The event fires only when every read above succeeded. An exception in any read skips
            // it, but variables assigned earlier in that cycle keep their new values, and a
            // warning may already have been raised.
            ServiceLocator<IDataClientService, DataClientService>.Service
                .TriggerEvent(mOperateCompleted, mTemperatureOfAirShowerFab, mTemperatureOfAirShowerCtrl,
                mTemperatureOfWaterFab, mTemperatureOfWaterAirShowerIn, mTemperatureOfWaterAirShowerOut,
                mPressureOfWaterFab, mFlowOfWaterFab,
                factoryVacuumValue, factoryPressureValue);
            
        }
        /// <summary>
        /// Reads one address as "Int" through the driver and returns it as a double. double.Parse
        /// uses the current culture and throws on null text, and a null driver throws as well. All
        /// of these reach the catch in ServiceState.
        /// </summary>
        private double ReadPLCParam(string dbAdress)
        {
            string datatype = "Int";
            string vResultValue = PLCDriver.ReadSensor(dbAdress, datatype);
            Log.WriteIfEnabled(LogCategory.DEBUG, Name, $"dbAdress = {dbAdress}, vResultValue = {vResultValue}");
            // Text that does not parse throws, so that cycle publishes nothing.
            double dResult = double.Parse(vResultValue);
            return dResult;
        }
        #endregion
    }
}
