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
    /// A perfect stage: an axis is where it was sent, and its actual position follows each move.
    /// </summary>
    public class BaseWaferStage : Component
    {
        private readonly double[] mPosition = new double[4];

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
                    mPosition[(int)point.Ax] = point.Pos;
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
                mPosition[(int)axis] += distance;
                mAxisActualPosition[axis].Value = mPosition[(int)axis];
                return CommandResults.Succeeded;
            }, "AxisMoveRelative");
        }

        public ICommandProxy AxisReferencePosition(Axis axis)
        {
            return EnqueueCommand(() =>
            {
                mAxisSetPosition[axis].Value = mPosition[(int)axis];
                return CommandResults.Succeeded;
            }, "AxisReferencePosition");
        }

        public ICommandProxy AxisFeedBackPosition(Axis axis)
        {
            return EnqueueCommand(() =>
            {
                mAxisActualPosition[axis].Value = mPosition[(int)axis];
                return CommandResults.Succeeded;
            }, "AxisFeedBackPosition");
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
