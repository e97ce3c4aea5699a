/*
 * Reports the current measurement unit, unit A by default, plus a safety-check flag and an image
 * flag.
 */
namespace TALTALOR.Common.Base.Messages
{
    public class SwitchMetroUnitMessage : BaseMessage
    {

        public MetroUnitType MetroUnitNow = MetroUnitType.MetroUnitA;
        public bool SafeCheckPass = false;
        public bool ImageGrabbed = false;


    }
}
