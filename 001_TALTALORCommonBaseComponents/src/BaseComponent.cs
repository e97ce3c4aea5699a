/*
 * Wraps a framework component with module-state, operating-mode and simulate-mode bookkeeping, and
 * mirrors each value into status variables so clients see current values. The overridden creation
 * and registration hooks build these variables and the two events, and register two notification
 * services. Those services route remote requests into SetSimulateMode and into the queued
 * SetOperatingMode command. SetModuleState keeps the custom module state and the framework
 * ComponentState in step through a static lookup table, and CheckState gates work on connection,
 * operating mode and module state. The BaseInterface methods block on the returned command
 * proxies, so interface callers get synchronous behavior.
 */
using TALTALOR.Common.Base;
using TALTALOR.Common.Logging;
using Cimetrix.CimControlFramework.Common.Commands;
using Cimetrix.CimControlFramework.Data;
using Cimetrix.CimControlFramework.Equipment.Components;
using Cimetrix.CimControlFramework.Notifications;
using Cimetrix.Library;
using System;
using System.Collections.Generic;


namespace TALTALOR.Common.BaseComponents
{
    /// <summary>
    /// Provides a generic component implementation.
    /// </summary>
    public class BaseComponent : Cimetrix.CimControlFramework.Equipment.Components.Component,BaseInterface
    {
        /// <summary>
        /// Holds the simulate mode as its integer value, while mSIMULATEMODE holds its enum name;
        /// SetSimulateMode writes both together so they stay in step.
        /// </summary>
        protected StatusVariable mSimulateMode;

        protected StatusVariable mSIMULATEMODE;

        /// <summary>
        /// Read by CheckState as a bool; it starts false, and SetSimulateMode resets it to false on
        /// every actual mode change.
        /// </summary>
        protected StatusVariable mIsConnected;

        protected StatusVariable mModuleStateVariable;

        protected StatusVariable mOperatingModeVariable;

        /// <summary>
        /// Starts as Real; CreateVariables copies it into both simulate-mode variables, so later
        /// changes must go through SetSimulateMode to keep those variables current.
        /// </summary>
        protected SimModeEnum mSimMode = SimModeEnum.Real;

        protected CustomModuleState mModuleState = CustomModuleState.NotInitialized;

        protected CustomOperatingMode mOperatingMode = CustomOperatingMode.Production;

        protected Event mOperateCompleted;

        protected Event mGetStatusCompleted;

        /// <summary>
        /// Maps each of the six module states listed below to a framework state; SetModuleState
        /// indexes it directly, so a state missing from the table makes that lookup throw
        /// KeyNotFoundException.
        /// </summary>
        static readonly Dictionary<CustomModuleState, ComponentStates> ModuleToComponentState;

        static BaseComponent()
        {
            ModuleToComponentState = new Dictionary<CustomModuleState, ComponentStates>();
            // NotInitialized and Initializing both report Initializing, so the framework state
            // alone cannot tell them apart.
            ModuleToComponentState[CustomModuleState.NotInitialized] = ComponentStates.Initializing;
            ModuleToComponentState[CustomModuleState.Initializing] = ComponentStates.Initializing;
            ModuleToComponentState[CustomModuleState.Idle] = ComponentStates.Idle;
            ModuleToComponentState[CustomModuleState.Busy] = ComponentStates.Executing;
            ModuleToComponentState[CustomModuleState.Aborting] = ComponentStates.Aborting;
            ModuleToComponentState[CustomModuleState.Faulted] = ComponentStates.Fault;
        }

        public BaseComponent(string name)
           : base(name)
        {
        }      

        public virtual SimModeEnum GetSimMode()
        {
            return mSimMode;
        }

        public ComponentStates GetState()
        {
            return ComponentState;
        }

        public void SetSimMode(SimModeEnum simMode)
        {
            SetSimulateMode(simMode);
        }

        /// <summary>
        /// Writes ComponentState directly without touching mModuleState or the ModuleState
        /// variable, so the two can diverge; SetModuleState updates both.
        /// </summary>
        public void SetState(ComponentStates state)
        {
            ComponentState = state;
        }     

        public void Terminate()
        {
            // Terminate and the explicit BaseInterface.Shutdown do the same thing: run the
            // framework Shutdown and block until it completes.
            Shutdown().WaitForCompletion();
        }

        void BaseInterface.Initialize()
        {
            Initialize().WaitForCompletion();
        }

        void BaseInterface.Shutdown()
        {
            Shutdown().WaitForCompletion();
        }     
       
        /// <summary>
        /// Check device is connected or has fault state.
        /// </summary>
        protected virtual ICommandResult CheckState()
        {
            // The value is cast straight to bool, which holds because CreateVariables and
            // SetSimulateMode only ever store false or true here.
            bool isConnect = (bool)mIsConnected.Value;
            if (!isConnect)
                return CommandResults.Failed(2.ToString());
            // Service mode skips the module-state checks, so a connected component in Service mode
            // passes even while Faulted or Busy.
            if (mOperatingMode == CustomOperatingMode.Service)
            {
                return CommandResults.Succeeded;
            }
            if (mModuleState == CustomModuleState.Faulted)
                return CommandResults.Failed(3.ToString());
            // Outside Service mode only Idle passes; NotInitialized, Busy and Aborting are all
            // rejected with the same code as Faulted.
            if (mModuleState != CustomModuleState.Idle)
                return CommandResults.Failed(3.ToString());
            return CommandResults.Succeeded;
        }

        protected override void ServiceState()
        {
            UpdateVariableValues();
        }

        protected override void CreateVariables()
        {
            mSimulateMode = new StatusVariable(Name, "SimulateMode", DataType.Int, "Simulate mode.");
            mSimulateMode.Value = mSimMode;

            mSIMULATEMODE = new StatusVariable(Name, "SIMULATEMODE", DataType.String, "Name of simulate mode.");
            mSIMULATEMODE.Value = mSimMode.ToString();

            mIsConnected = new StatusVariable(Name, "IsConnected", DataType.Boolean, "Is connected to device.connected is true.others false");
            mIsConnected.Value = false;

            // These three variables are built with the component name and registered explicitly
            // with the data service, while the two below go through CreateStatusVariable;
            // base.CreateVariables runs only after all five exist.
            ServiceLocator<IDataClientService, DataClientService>.Service.RegisterVariables(mSimulateMode, mSIMULATEMODE, mIsConnected);

            mModuleStateVariable = CreateStatusVariable("ModuleState", DataType.String, "Module state", null);
            mModuleStateVariable.Value = mModuleState.ToString();
            mOperatingModeVariable = CreateStatusVariable("OperatingMode", DataType.String, "Module operating mode", null);
            mOperatingModeVariable.Value = mOperatingMode.ToString();
            base.CreateVariables();
        }

        protected override void CreateEvents()
        {
            mOperateCompleted = CreateEvent("OperateCompleted", "operate completed.", null);
            mGetStatusCompleted = CreateEvent("GetStatusCompleted", "GetStatus completed.", null);
            base.CreateEvents();
        }

        protected override void RegisterNotificationServiceServices()
        {
            Log.WriteIfEnabled(LogCategory.Usr, Name, "RegisterNotificationServiceServices --->>>");
            // Exposes SetSimulateMode and SetOperatingMode as named notification services whose
            // handlers are the request overloads below.
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(
               Name, "SetSimulateMode", "none", "SetSimulateMode", SetSimulateMode);

            ServiceLocator<INotificationClientService, NotificationClientService>.Service.RegisterService(
               Name, "SetOperatingMode", "none", "SetOperatingMode", SetOperatingMode);

            base.RegisterNotificationServiceServices();

            Log.WriteIfEnabled(LogCategory.Usr, Name, "RegisterNotificationServiceServices ---<<<");
        }

        protected virtual void SetOperatingMode(object sender, RequestPostedEventArgs e)
        {
            Log.WriteIfEnabled(LogCategory.Usr, Name, "SetOperatingMode --->>>");
            Response response = null;
            Request request = null;
            request = e.Request;
            // Only the exact string "Service" selects Service mode; any other value, including
            // null or a different letter case, falls back to Production.
            string mode = (string)request.Parameters["mode"].GetValue();
            CustomOperatingMode modeValue = CustomOperatingMode.Production;
            if (mode == "Service")
            {
                modeValue = CustomOperatingMode.Service;
            }
            // Blocks the request handler until the command queue has run PerformSetOperatingMode,
            // so the response reflects the finished change.
            ICommandResult result= SetOperatingMode(modeValue).WaitForCompletion();
            // A failed mode change is answered Failed with its error code, a done one Acknowledge.
            if (result.Failed)
            {
                response = new Response(e.Request, ResponseCode.Failed, result.ErrorCode);
                ServiceLocator<INotificationClientService, NotificationClientService>.Service.PostResponse(response);
            }
            else
            {
                response = new Response(e.Request, ResponseCode.Acknowledge, string.Empty);
                ServiceLocator<INotificationClientService, NotificationClientService>.Service.PostResponse(response);
                Log.WriteIfEnabled(LogCategory.Usr, Name, "SetOperatingMode ---<<<");
            }
        }

        protected virtual void SetSimulateMode(object sender, RequestPostedEventArgs e)
        {
            Log.WriteIfEnabled(LogCategory.Usr, Name, "SetSimulateMode --->>>");
            Response response = null;
            Request request = null;
            request = e.Request;
            // Reads the parameter "Mode" with a capital M, unlike "mode" in SetOperatingMode, and
            // casts it to bool; true selects Sim and false selects Real.
            bool mode = (bool)request.Parameters["Mode"].GetValue();
            SimModeEnum simmod = mode ? SimModeEnum.Sim : SimModeEnum.Real;
            SetSimulateMode(simmod);
            // Acknowledges every request, including one that asks for the current mode and so
            // changes nothing.
            response = new Response(e.Request, ResponseCode.Acknowledge, string.Empty);
            ServiceLocator<INotificationClientService, NotificationClientService>.Service.PostResponse(response);
            Log.WriteIfEnabled(LogCategory.Usr, Name, "SetSimulateMode ---<<<");
        }

        /// <summary>
        /// Runs the action and lets any exception reach the caller.
        /// </summary>
        protected void PerformCommand(Action act)
        {
            try
            {
                act();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public void SetModuleState(CustomModuleState state)
        {
            // Setting the current state again returns early, so no variable write, ComponentState
            // change or publish happens.
            if (mModuleState == state)
                return;
            try
            {
                // The field is assigned before the data service call and the table lookup, so if
                // either throws the field already holds the new state; the exception is logged and
                // then rethrown.
                mModuleState = state;
                ServiceLocator<IDataClientService, DataClientService>.Service.SetVariable(mModuleStateVariable, mModuleState.ToString());
                // For example, Busy becomes Executing and Faulted becomes Fault.
                ComponentState = ModuleToComponentState[state];
                PublishVariables();
            }
            catch (Exception e)
            {
                Log.WriteExceptionCatch(Name, e);
                throw e;
            }
        }

        protected void SetSimulateMode(SimModeEnum mode)
        {
            Log.WriteIfEnabled(LogCategory.Usr, Name, "SetSimulateMode (mode:{0}) --->>>", mode);
            // Returns before touching any variable when the mode is unchanged, so IsConnected is
            // cleared only on a real switch.
            if (mSimMode == mode)
            {
                return;
            }
            mSimMode = mode;
            mSimulateMode.Value = (int)mSimMode;
            mSIMULATEMODE.Value = mSimMode.ToString();
            // Switching between Sim and Real marks the device disconnected, so CheckState fails
            // with code 2 until IsConnected is set true again.
            mIsConnected.Value = false;
            ServiceLocator<IDataClientService, DataClientService>.Service.SetVariables(mSimulateMode, mSIMULATEMODE, mIsConnected);
            Log.WriteIfEnabled(LogCategory.Usr, Name, "SetSimulateMode ---<<<");
        }

        public ICommandProxy SetOperatingMode(CustomOperatingMode state)
        {
            // Queues PerformSetOperatingMode under the command name SetOperatingState; callers
            // wait on the returned proxy, as the request handler does.
            return EnqueueCommand(() => PerformSetOperatingMode(state), "SetOperatingState");
        }

        protected virtual ICommandResult PerformSetOperatingMode(CustomOperatingMode state)
        {
            // Records the mode and mirrors its name into OperatingMode; it always succeeds, and
            // later CheckState calls read the new value.
            mOperatingMode = state;
            ServiceLocator<IDataClientService, DataClientService>.Service.SetVariable(mOperatingModeVariable, mOperatingMode.ToString());
            return CommandResults.Succeeded;
        }


        /// <summary>
        /// Writes msg to the log under the given level and returns the same text as a failure
        /// result, so a command can return this call directly.
        /// </summary>
        protected virtual ICommandResult LogError(LogCategory level, string source, string msg)
        {
            Log.Write(level, source, msg);
            return CommandResults.Failed(msg);
        }

    }
}
