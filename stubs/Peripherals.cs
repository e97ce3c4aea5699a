// Stand-in for the tool's device layer (TALTALOR.PeripheralProxy's focus sensor,
// TALTALOR.Metrology.AF and TALTALOR.Logical.AL), which this source does not hold: a focus sensor
// reading the stage's Z against the focus plane, the autofocus and the alignment.
using Cimetrix.CimControlFramework.Common.Commands;
using Cimetrix.CimControlFramework.Configuration;
using Cimetrix.CimControlFramework.Equipment.Components;
using Cimetrix.Library;
using TALTALOR.Common.Equipment;

namespace TALTALOR.PeripheralProxy
{
    public enum MeasurementType
    {
        CurrentUnitValue
    }

    public class FocusSensorProxy : Component
    {
        private readonly BaseWaferStage mStage;

        public double mCurrentUnitMeasureResult;

        public FocusSensorProxy(string name, BaseWaferStage stage)
            : base(name)
        {
            mStage = stage;
        }

        /// <summary>
        /// Puts the stage's actual Z less the focus plane (ECS.FocusSensor.FocusPlane) into
        /// mCurrentUnitMeasureResult.
        /// </summary>
        public ICommandProxy MeasurementResult(byte type)
        {
            return EnqueueCommand(() =>
            {
                ICommandResult result = mStage.AxisFeedBackPosition(Axis.mZAxis).WaitForCompletion();
                mCurrentUnitMeasureResult = (double)mStage.mZActualPosition.Value
                    - ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue("ECS.FocusSensor.FocusPlane", 0.0);
                return result;
            }, "MeasurementResult");
        }
    }
}

namespace TALTALOR.Metrology.AF
{
    public class AutoFocus : Component
    {
        private readonly BaseWaferStage mStage;

        public double mFocusPlane;

        public AutoFocus(string name, BaseWaferStage stage)
            : base(name)
        {
            mStage = stage;
            mFocusPlane = ServiceLocator<IConfigurationClientService, ConfigurationClientService>.Service.GetParameterValue("ECS.FocusSensor.FocusPlane", 0.0);
        }

        /// <summary>
        /// Sends the stage's Z to the focus plane given.
        /// </summary>
        public ICommandProxy CoarseAutoFocus(double plane)
        {
            return EnqueueCommand(() => mStage.AxisMovePosition(Axis.mZAxis, plane).WaitForCompletion(), "CoarseAutoFocus");
        }
    }
}

namespace TALTALOR.Logical.AL
{
    public class Alignment
    {
    }
}
