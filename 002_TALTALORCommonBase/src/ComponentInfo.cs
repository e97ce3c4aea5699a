/*
 * Declares three ComponentInfo subclasses that add no members; each parameterless constructor only
 * calls the base constructor.
 */
namespace TALTALOR.Common.Base
{
    public class PlatformInfo : ComponentInfo
    {
        public PlatformInfo() : base()
        {
        }
    }
    public class SEInfo : ComponentInfo
    {
        public SEInfo() : base()
        {
        }
    }

    public class SRInfo : ComponentInfo
    {
        public SRInfo() : base()
        {
        }
    }
}
