// Stand-in for the Cimetrix CIMControlFramework host (Equipment.Components), which can't be had:
// the component base that runs commands one at a time on its own thread and calls ServiceState
// on a service thread until shutdown.
using System;
using System.Collections.Concurrent;
using System.Threading;
using Cimetrix.CimControlFramework.Common.Commands;
using Cimetrix.CimControlFramework.Data;
using Cimetrix.Library;

namespace Cimetrix.CimControlFramework.Equipment.Components
{
    public enum ComponentStates
    {
        Initializing,
        Idle,
        Executing,
        Aborting,
        Fault
    }

    public class Component
    {
        private readonly BlockingCollection<Action> mCommands = new BlockingCollection<Action>();
        private StatusVariable mComponentStateVariable;
        private Thread mServiceThread;
        private volatile bool mStopping;
        private bool mCreated;

        public Component(string name)
        {
            Name = name;
            NominalServicePeriod = TimeSpan.FromMilliseconds(1000);
            ThreadEvent = new AutoResetEvent(false);
            Thread commandThread = new Thread(() =>
            {
                foreach (Action command in mCommands.GetConsumingEnumerable())
                {
                    command();
                }
            });
            commandThread.IsBackground = true;
            commandThread.Name = name;
            commandThread.Start();
        }

        public string Name { get; private set; }

        public ComponentStates ComponentState { get; protected set; }

        protected TimeSpan NominalServicePeriod { get; set; }

        protected AutoResetEvent ThreadEvent { get; private set; }

        /// <summary>
        /// Creates variables, events and services once, queues PerformInitialize and starts the
        /// service thread.
        /// </summary>
        public ICommandProxy Initialize()
        {
            if (!mCreated)
            {
                mCreated = true;
                CreateVariables();
                CreateEvents();
                RegisterNotificationServiceServices();
            }
            ICommandProxy proxy = EnqueueCommand(PerformInitialize, "Initialize");
            if (mServiceThread == null)
            {
                mStopping = false;
                mServiceThread = new Thread(ServiceLoop);
                mServiceThread.IsBackground = true;
                mServiceThread.Start();
            }
            return proxy;
        }

        /// <summary>
        /// Stops the service thread, then runs PerformShutdown on the command queue.
        /// </summary>
        public ICommandProxy Shutdown()
        {
            mStopping = true;
            ThreadEvent.Set();
            return EnqueueCommand(() =>
            {
                if (mServiceThread != null)
                {
                    mServiceThread.Join();
                    mServiceThread = null;
                }
                return PerformShutdown();
            }, "Shutdown");
        }

        protected virtual void CreateVariables()
        {
            mComponentStateVariable = CreateStatusVariable("ComponentState", DataType.String, "Framework state of the component.", ComponentState.ToString());
        }

        protected virtual void CreateEvents()
        {
        }

        protected virtual void RegisterNotificationServiceServices()
        {
        }

        protected virtual ICommandResult PerformInitialize()
        {
            ComponentState = ComponentStates.Idle;
            PublishVariables();
            return CommandResults.Succeeded;
        }

        protected virtual ICommandResult PerformShutdown()
        {
            return CommandResults.Succeeded;
        }

        protected virtual void ServiceState()
        {
        }

        /// <summary>
        /// Runs the command after those queued before it; a thrown exception fails the command
        /// with its message.
        /// </summary>
        protected ICommandProxy EnqueueCommand(Func<ICommandResult> command, string name)
        {
            CommandProxy proxy = new CommandProxy();
            mCommands.Add(() =>
            {
                try
                {
                    proxy.Complete(command());
                }
                catch (Exception e)
                {
                    proxy.Complete(CommandResults.Failed(e.Message));
                }
            });
            return proxy;
        }

        protected StatusVariable CreateStatusVariable(string name, DataType type, string description, object value)
        {
            StatusVariable variable = new StatusVariable(Name, name, type, description);
            variable.Value = value;
            ServiceLocator<IDataClientService, DataClientService>.Service.RegisterVariables(variable);
            return variable;
        }

        protected DataVariable CreateDataVariable(string name, DataType type, string description)
        {
            DataVariable variable = new DataVariable(Name, name, type, description);
            ServiceLocator<IDataClientService, DataClientService>.Service.RegisterVariables(variable);
            return variable;
        }

        protected Event CreateEvent(string name, string description, Variable[] variables)
        {
            return new Event(Name, name, description);
        }

        /// <summary>
        /// Publishes the framework state of the component to the host.
        /// </summary>
        protected void PublishVariables()
        {
            ServiceLocator<IDataClientService, DataClientService>.Service.SetVariable(mComponentStateVariable, ComponentState.ToString());
        }

        protected void UpdateVariableValues()
        {
            PublishVariables();
        }

        /// <summary>
        /// Calls ServiceState once per NominalServicePeriod, sooner when ThreadEvent is set.
        /// </summary>
        private void ServiceLoop()
        {
            while (!mStopping)
            {
                DateTime started = DateTime.UtcNow;
                ServiceState();
                TimeSpan rest = NominalServicePeriod - (DateTime.UtcNow - started);
                if (!mStopping && rest > TimeSpan.Zero)
                {
                    ThreadEvent.WaitOne(rest);
                }
            }
        }
    }
}
