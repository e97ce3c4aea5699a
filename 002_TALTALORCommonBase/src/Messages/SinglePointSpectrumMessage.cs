/*
 * Holds spectrum plot data for one point: one X array shared by up to four Y series, two solid and
 * two dotted, each with a label; all are null until set.
 */
namespace TALTALOR.Common.Base.Messages
{
    public class SinglePointSpectrumMessage : BaseMessage
    {
        public double[] XData = null;
        public double[] Y1Solid = null;
        public double[] Y2Solid = null;
        public double[] Y1Dot = null;
        public double[] Y2Dot = null;
        public string XTitle = null;
        public string Y1SolidLabel = null;
        public string Y2SolidLabel = null;
        public string Y1DotLabel = null;
        public string Y2DotLabel = null;
    }
}
