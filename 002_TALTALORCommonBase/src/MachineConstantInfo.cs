/*
 * Extends the configuration Parameter type with an Exist flag that starts false.
 */
using Cimetrix.CimControlFramework.Configuration;

namespace TALTALOR.Common.Base
{
    public class MachineConstantInfo : Parameter
    {
        public bool Exist = false;
    }
}
