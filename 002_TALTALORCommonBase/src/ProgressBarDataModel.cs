/*
 * Works out layout sizes for a circular progress indicator from the canvas size and the size of
 * its ellipse.
 */
using System;

namespace TALTALOR.Common.Base
{
    public class ProgressBarDataModel
    {
        public double EclipseSize { get; set; }
        public double CanvasSize { get; set; }
        public double ViewBoxSize
        {
            get
            {
               var result = Convert.ToDouble(CanvasSize) - Convert.ToDouble(EclipseSize);
                return result;
            }
        }
        public double EclipseLeftLength
        {
            get
            {
                var result = Convert.ToDouble(CanvasSize) / 2;
                return result;
            }
        }
        public double R
        {
            get
            {
                // The radius is half the canvas minus the ellipse. For example, canvas 100 and
                // ellipse 10 give ViewBoxSize 90, R 45 and EclipseLeftLength 50.
                var result = (Convert.ToDouble(CanvasSize) - Convert.ToDouble(EclipseSize)) / 2;
                return result;
            }
        }
    }
}
