// Stand-in for the tool's device layer (TALTALOR.Common.Equipment), which this source does not
// hold: a perfect wafer stage, the SE, the light tower and a simulated Omron PLC whose words are
// the host's configuration values of the same name.
using System;
using System.Collections.Generic;
using System.Globalization;
using Cimetrix.CimControlFramework.Common.Commands;
using Cimetrix.CimControlFramework.Configuration;
using Cimetrix.CimControlFramework.Data;
using Cimetrix.CimControlFramework.Equipment.Components;
using Cimetrix.Library;

namespace TALTALOR.Common.Equipment
{
    public enum Axis
    {
        mXAxis = 0,
        mYAxis = 1,
        mZAxis = 2,
        mRzAxis = 3,
        mUnknown
    }

    public class MotionParam
    {
        public Axis Ax { get; set; }

        public double Pos { get; set; }
    }

    /// <summary>
    /// A perfect stage: an axis is where it was sent, so its actual position follows each move and
    /// its commanded position is the actual one.
    /// </summary>
    public class BaseWaferStage : Component
    {
        public BaseWaferStage(string name)
            : base(name)
        {
            mAxisSetPosition = new Dictionary<Axis, DataVariable>();
            mAxisActualPosition = new Dictionary<Axis, DataVariable>();
            foreach (Axis axis in new[] { Axis.mXAxis, Axis.mYAxis, Axis.mZAxis, Axis.mRzAxis })
            {
                mAxisSetPosition[axis] = new DataVariable(name, axis + "SetPosition", DataType.Double, "Commanded position.") { Value = 0d };
                mAxisActualPosition[axis] = new DataVariable(name, axis + "ActualPosition", DataType.Double, "Actual position.") { Value = 0d };
            }
            mIsMetrologyReciprocateRunning = new DataVariable(name, "IsMetrologyReciprocateRunning", DataType.Bool, "Metrology running.") { Value = false };
        }

        public Dictionary<Axis, DataVariable> mAxisSetPosition { get; private set; }

        public Dictionary<Axis, DataVariable> mAxisActualPosition { get; private set; }

        public DataVariable mZSetPosition => mAxisSetPosition[Axis.mZAxis];

        public DataVariable mZActualPosition => mAxisActualPosition[Axis.mZAxis];

        public DataVariable mYActualPosition => mAxisActualPosition[Axis.mYAxis];

        public DataVariable mRzActualPosition => mAxisActualPosition[Axis.mRzAxis];

        public DataVariable mIsMetrologyReciprocateRunning { get; private set; }

        public ICommandProxy Move2Point(IEnumerable<MotionParam> points)
        {
            return EnqueueCommand(() =>
            {
                foreach (MotionParam point in points)
                {
                    mAxisActualPosition[point.Ax].Value = point.Pos;
                }
                return CommandResults.Succeeded;
            }, "Move2Point");
        }

        public ICommandProxy AxisMovePosition(Axis axis, double position)
        {
            return Move2Point(new[] { new MotionParam { Ax = axis, Pos = position } });
        }

        public ICommandProxy AxisMoveRelative(Axis axis, double distance)
        {
            return EnqueueCommand(() =>
            {
                mAxisActualPosition[axis].Value = (double)mAxisActualPosition[axis].Value + distance;
                return CommandResults.Succeeded;
            }, "AxisMoveRelative");
        }

        public ICommandProxy AxisReferencePosition(Axis axis)
        {
            return EnqueueCommand(() =>
            {
                mAxisSetPosition[axis].Value = mAxisActualPosition[axis].Value;
                return CommandResults.Succeeded;
            }, "AxisReferencePosition");
        }

        /// <summary>
        /// The actual position is already current; the command keeps its place in the queue.
        /// </summary>
        public ICommandProxy AxisFeedBackPosition(Axis axis)
        {
            return EnqueueCommand(() => CommandResults.Succeeded, "AxisFeedBackPosition");
        }
    }

    public class BaseSE : Component
    {
        public double mIntensityValue;

        public BaseSE(string name)
            : base(name)
        {
        }

        /// <summary>
        /// Puts the SE's intensity, the host's configuration value SE.Intensity, into mIntensityValue.
        /// </summary>
        public ICommandProxy GetAlign(bool isAlign)
        {
            return EnqueueCommand(() =>
            {
                mIntensityValue = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue("SE.Intensity", 0.0);
                return CommandResults.Succeeded;
            }, "GetAlign");
        }
    }

    public class BaseLightTower : Component
    {
        public BaseLightTower(string name)
            : base(name)
        {
        }

        public bool IsWarning { get; private set; }

        public void SetLightTowerWarning()
        {
            IsWarning = true;
            Console.WriteLine(Name + " Warning");
        }
    }

    public interface OmronPLCDriverInterface
    {
        void ConnectServer();

        void DisConnectServer();

        string ReadSensor(string address, string dataType);
    }

    /// <summary>
    /// A PLC whose words are the host's configuration values of the same name, 0 when unset.
    /// </summary>
    public class SimulatedOmronPLC : OmronPLCDriverInterface
    {
        public bool IsConnected { get; private set; }

        public void ConnectServer()
        {
            IsConnected = true;
        }

        public void DisConnectServer()
        {
            IsConnected = false;
        }

        public string ReadSensor(string address, string dataType)
        {
            if (!IsConnected)
            {
                throw new InvalidOperationException("The PLC is not connected.");
            }
            string word = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue(address, "0");
            return dataType == "Int" ? int.Parse(word, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture) : word;
        }
    }
}
