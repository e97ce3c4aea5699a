namespace TALTALOR.Common.Base
{
    using System.Collections.Generic;
    using System.Linq;
    using System;
    using System.Drawing;
    using System.Drawing.Imaging;

    /// <summary>
    /// 矩阵运算库
    /// </summary>
    public static class MathLib
    {
        static double SEDeltaXPixel = 0; // X照明校正补偿角度@pixel
        static double SEDeltaYPixel = 0; // Y照明校正补偿角度@pixel

        static MathLib()
        {
        }

        private static void Service_ConfigurationChanged(object sender, Cimetrix.CimControlFramework.Configuration.ConfigurationChangedEventArgs e)
        {
        }

        /// <summary>
        /// 将结构体对象转换为字节数组
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static byte[] Object2Bytes(object obj)
        {
            // The buffer is exactly the marshalled size of the struct, pinned while it is written.
            // Passing true to StructureToPtr frees any old contents at the target first.
            byte[] buff = new byte[System.Runtime.InteropServices.Marshal.SizeOf(obj)];
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(buff, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                System.Runtime.InteropServices.Marshal.StructureToPtr(obj, handle.AddrOfPinnedObject(), true);
            }
            finally
            {
                // Freeing in finally unpins the buffer even when StructureToPtr throws, so the
                // array is not left fixed in the managed heap; the returned bytes follow the
                // struct's marshalled layout, not its managed one.
                handle.Free();
            }
            return buff;
        }

        /// <summary>
        /// 将字节数组转换为指定类型的结构体对象
        /// </summary>
        /// <param name="buff"></param>
        /// <param name="typ"></param>
        /// <returns></returns>
        public static object Bytes2Object(byte[] buff, Type typ)
        {
            // The buffer must hold at least Marshal.SizeOf(typ) bytes; it is pinned while it is read.
            System.Runtime.InteropServices.GCHandle handle = System.Runtime.InteropServices.GCHandle.Alloc(buff, System.Runtime.InteropServices.GCHandleType.Pinned);
            try
            {
                // PtrToStructure builds a new boxed instance of typ from the leading
                // Marshal.SizeOf(typ) bytes; any bytes beyond that are ignored, and the handle is
                // freed in finally even if the read fails.
                return System.Runtime.InteropServices.Marshal.PtrToStructure(handle.AddrOfPinnedObject(), typ);
            }
            finally
            {
                handle.Free();
            }
        }

        /// <summary>
        /// Each camera property below reads Global.CurrentMetroUnit.CCD on every access, so a
        /// change of the current unit or its values affects the next calculation. The rotation is
        /// in degrees, since CordRotate multiplies it by PI/180.
        /// </summary>
        private static double mCCDRotation
        {
            get { return Global.CurrentMetroUnit.CCD.CCDRotation; }
        }
        private static double mCCDMagnificationError
        {
            // The magnification error multiplies pixel-to-millimetre results in PixToDistmm and
            // divides millimetre offsets in SESpotPositionCompByFSZ; a value of 1 leaves distances
            // unscaled, and 0 makes that division yield infinity or NaN.
            get { return Global.CurrentMetroUnit.CCD.MagnificationError; }
        }

        /// <summary>
        /// The camera centre offsets are added directly to millimetre distances, so they are in
        /// millimetres; CCDCenterX is the camera's sideways offset from the rotation centre, and -R
        /// + CCDCenterY gives its radial distance from the rotation centre.
        /// </summary>
        private static double mCamCenterX
        {
            get { return Global.CurrentMetroUnit.CCD.CCDCenterX; }
        }
        private static double mCamCenterY
        {
            get { return Global.CurrentMetroUnit.CCD.CCDCenterY; }
        }
        /// <summary>
        /// The light spot position is in image pixels; CalcSESpotPositionMM passes it through
        /// CCDPixToMM like any other pixel coordinate.
        /// </summary>
        private static double mSEPosPixX
        {
            get { return Global.CurrentMetroUnit.CCD.LightSpotX; }
        }
        private static double mSEPosPixY
        {
            get { return Global.CurrentMetroUnit.CCD.LightSpotY; }
        }
        /// <summary>
        /// PixToDistmm computes pix * PixelSize / (Magnification * 1000), so PixelSize is in
        /// thousandths of a millimetre per sensor pixel; e.g. pixel size 5 and magnification 10
        /// give 0.0005 mm per image pixel.
        /// </summary>
        private static double mMagnification
        {
            get { return Global.CurrentMetroUnit.CCD.Magnification; }
        }
        private static double mPixelSize
        {
            get { return Global.CurrentMetroUnit.CCD.PixelSize; }
        }

        #region 计算均匀性
        /// <summary>
        /// 计算均匀性
        /// </summary>
        /// <param name="results"></param>
        /// <param name="max"></param>
        /// <param name="min"></param>
        /// <param name="average"></param>
        /// <param name="stdDev"></param>
        /// <param name="range"></param>
        /// <param name="uniformity"></param>
        /// <param name="stdPercent"></param>
        public static void GetStatisticalResults(List<double> results,
            ref double max, ref double min, ref double average, ref double stdDev,
            ref double range, ref double uniformity, ref double stdPercent)
        {
            // A null or empty list returns at once and leaves every ref argument untouched, so
            // callers keep whatever values they passed in; without this check Max would throw on
            // an empty list.
            if (results == null || results.Count == 0)
                return;

            // set max/min
            double max1 = results.Max();
            double min1 = results.Min();

            // calculate the average
            double average1 = results.Average();

            // calculate the standard deviation
            double stdDev1 = CalculateStdDev(results);

            // calculate range
            double range1 = max1 - min1;

            // % non-uniformity pysically means of uniformity
            double uniformity1 = 0;
            // % Standard deviation
            double stdPercent1 = 0;

            // With a zero mean both percentages stay 0 instead of dividing by zero; a negative
            // mean gives negative percentages.
            if (average1 != 0)
            {
                // Example for {9, 10, 11}: range 2 and mean 10 give uniformity 100 * 2 / 20 = 10
                // %, and the population deviation 0.816 gives stdPercent 8.16 %.
                uniformity1 = 100.0 * (range1 / (2.0 * average1));
                stdPercent1 = 100.0 * (stdDev1 / average1);
            }

            // The outputs are written together only after every value is computed, so the ref
            // arguments either all change or, on the early return, none do.
            max = max1;
            min = min1;
            average = average1;
            stdDev = stdDev1;
            range = range1;
            uniformity = uniformity1;
            stdPercent = stdPercent1;
        }

        /// <summary>
        /// 计算标准差
        /// </summary>
        /// <param name="results"></param>
        /// <returns></returns>
        public static double CalculateStdDev(List<double> results)
        {
            double sumOfDerivation = 0;
            // This is the population standard deviation, dividing by the count rather than the
            // count minus one; an empty list returns 0, a single value returns 0, and a null list
            // is not checked here.
            if (results.Count() >= 1)
            {
                double avg = results.Average();
                double sum = results.Sum(d => Math.Pow(d - avg, 2));
                // Example for {9, 10, 11}: mean 10, squared deviations sum to 2, 2 / 3 = 0.667,
                // square root 0.816.
                sumOfDerivation = Math.Sqrt(sum / results.Count());
            }

            return sumOfDerivation;
        }
        #endregion

        #region 计算偏心补偿

        /// <summary>
        /// 根据入射角度与FSZ值补偿光斑偏移量
        /// </summary>
        /// <param name="actualFocusPlane">FSZ数值</param>
        /// <param name="deltaX">X偏移（Pixel）</param>
        /// <param name="deltaY">Y偏移（Pixel）</param>
        public static void SESpotPositionCompByFSZ(double actualFocusPlane, ref double deltaX, ref double deltaY)
        {
            // Measured focus z as 'reference' or Z0 z-axis 
            var focusPlane = Cimetrix.Library.ServiceLocator<Cimetrix.CimControlFramework.Configuration.IConfigurationClientService, Cimetrix.CimControlFramework.Configuration.ConfigurationClientService>.Service.GetParameterValue<double>("ECS.FocusSensor.FocusPlane", 0.0);
            // The three settings are read from the configuration service on every call; the
            // defaults are a reference focus plane of 0, incidence direction "+X" and an incidence
            // angle of 45 degrees.
            var incidentDiretion = Cimetrix.Library.ServiceLocator<Cimetrix.CimControlFramework.Configuration.IConfigurationClientService, Cimetrix.CimControlFramework.Configuration.ConfigurationClientService>.Service.GetParameterValue<string>("ECS.FocusSensor.IncidentDirection", "+X");
            var incidentAngle = Cimetrix.Library.ServiceLocator<Cimetrix.CimControlFramework.Configuration.IConfigurationClientService, Cimetrix.CimControlFramework.Configuration.ConfigurationClientService>.Service.GetParameterValue<double>("ECS.FocusSensor.IncidentAngle", 45);

            // Incoming deltaX and deltaY are overwritten, so the ref arguments are outputs only; a
            // direction string other than the four cases leaves both offsets at zero.
            deltaX = 0;
            deltaY = 0;
            switch (incidentDiretion)
            {
                case "+X":
                    // The spot shifts by tan(angle) times the height difference from the reference
                    // plane; e.g. angle 45 gives tan 1, so a focus reading 0.1 above a plane of 0
                    // gives deltaX 0.1. The minus cases flip the sign.
                    deltaX = Math.Tan(incidentAngle * Math.PI / 180) * (actualFocusPlane - focusPlane);
                    break;
                case "-X":
                    deltaX = Math.Tan(incidentAngle * Math.PI / 180) * (focusPlane - actualFocusPlane);
                    break;
                case "+Y":
                    deltaY = Math.Tan(incidentAngle * Math.PI / 180) * (actualFocusPlane - focusPlane); ;
                    break;
                case "-Y":
                    deltaY = Math.Tan(incidentAngle * Math.PI / 180) * (focusPlane - actualFocusPlane);
                    break;
            }

            // Dividing by millimetres per pixel converts the shift to pixels, the inverse of
            // PixToDistmm; with error 1, pixel size 5 and magnification 10 that is 0.0005 mm per
            // pixel, so a 0.1 mm shift becomes 200 pixels.
            deltaX /= (mCCDMagnificationError * (mPixelSize / 1000) / mMagnification);
            deltaY /= (mCCDMagnificationError * (mPixelSize / 1000) / mMagnification);

            // CordRotate takes its inputs by value, so rotating the pair in place works: the Y
            // formula still sees the unrotated X. The angle is +CCDRotation, the same sign as
            // AlignWithWSCordFD and opposite to AlignWithWSCordIM.
            CordRotate(deltaX, deltaY, ref deltaX, ref deltaY, mCCDRotation);
        }

        #endregion

        #region 计算某个像素点CCDPix以图像中心为基准坐标系中绝对坐标(x,y)为坐标原点的距离

        /// <summary>
        ///计算某个像素点CCDPix到绝对坐标系(x,y)的距离
        /// </summary>
        /// <param name="CordX"></param>
        /// <param name="CordY"></param>
        /// <param name="halfWidth"></param>
        /// <param name="halfHeight"></param>
        /// <param name="pixelSize"></param>
        /// <param name="magnification"></param>
        /// <param name="DistanceX"></param>
        /// <param name="DistanceY"></param>
        public static void CCDPixToMM(double CordX, double CordY, double halfWidth, double halfHeight, double pixelSize, double magnification, ref double DistanceX, ref double DistanceY)
        {
            double deltaX = 0, deltaY = 0, rotX = 0, rotY = 0;
            // The IM chain flips Y so image rows above the centre become positive, then rotates by
            // -CCDRotation; e.g. pixel (1100, 400) with half sizes 1000 and 500, rotation 0, pixel
            // size 5, magnification 10 and error 1 gives (0.05, 0.05) mm.
            ImgCordToImgCenterIM(CordX, CordY, halfWidth, halfHeight, ref deltaX, ref deltaY);
            AlignWithWSCordIM(deltaX, deltaY, ref rotX, ref rotY);
            // Each axis is scaled separately after rotation; a rotation and a scaling equal on
            // both axes commute, so the order does not change the result.
            PixToDistmm(rotX, pixelSize, magnification, ref DistanceX);
            PixToDistmm(rotY, pixelSize, magnification, ref DistanceY);
        }
        /// <summary>
        /// 与 CCDPixToMM 类似，但是采用坐标系趋势方式，而不是增量方式
        /// </summary>
        /// <param name="CordX"></param>
        /// <param name="CordY"></param>
        /// <param name="halfWidth"></param>
        /// <param name="halfHeight"></param>
        /// <param name="pixelSize"></param>
        /// <param name="magnification"></param>
        /// <param name="DistanceX"></param>
        /// <param name="DistanceY"></param>
        public static void CCDPixToMMFD(double CordX, double CordY, double halfWidth, double halfHeight, double pixelSize, double magnification, ref double DistanceX, ref double DistanceY)
        {
            double deltaX = 0, deltaY = 0, rotX = 0, rotY = 0;
            // The FD chain keeps the image's downward Y and rotates by +CCDRotation, so its result
            // equals the IM result with Y negated; the same pixel (1100, 400) gives (0.05, -0.05)
            // mm here.
            ImgCordToImgCenterFD(CordX, CordY, halfWidth, halfHeight, ref deltaX, ref deltaY);
            AlignWithWSCordFD(deltaX, deltaY, ref rotX, ref rotY);
            PixToDistmm(rotX, pixelSize, magnification, ref DistanceX);
            PixToDistmm(rotY, pixelSize, magnification, ref DistanceY);
        }

        /// <summary>
        ///计算某个像素点CCDPix在WS直角坐标系中的坐标
        /// </summary>
        /// <param name="curR"></param>
        /// <param name="curRz"></param>
        /// <param name="cordX"></param>
        /// <param name="cordY"></param>
        /// <param name="zeroRz"></param>
        /// <param name="halfWidth"></param>
        /// <param name="halfHeight"></param>
        /// <param name="pixelSize"></param>
        /// <param name="magnification"></param>
        /// <param name="WSX"></param>
        /// <param name="WSY"></param>
        public static void CalcMarkCartesianCord(double curR, double curRz,
            double cordX, double cordY, double zeroRz, double halfWidth, double halfHeight, double pixelSize, double magnification,
            ref double WSX, ref double WSY)
        {
            double DistanceX = 0, DistanceY = 0;
            // The pixel's offset from the image centre in millimetres, via the IM chain.
            CCDPixToMM(cordX, cordY, halfWidth, halfHeight, pixelSize, magnification, ref DistanceX, ref DistanceY);
            // The offset is added to the camera's position at radius curR, then rotated by curRz -
            // zeroRz into the Cartesian frame whose origin is the rotation centre.
            CamCordToWSCartesian(curR, DistanceX, DistanceY, curRz, zeroRz, ref WSX, ref WSY);
        }
        #endregion

        #region 计算从当前位置移动到目标位置的极坐标的运动量
        /// <summary>
        /// 计算从当前位置移动到目标位置的极坐标的运动量(加上光斑补偿修正量)
        /// </summary>
        /// <param name="curR"></param>
        /// <param name="curRz"></param>
        /// <param name="cordX"></param>
        /// <param name="cordY"></param>
        /// <param name="destX"></param>
        /// <param name="destY"></param>
        /// <param name="toSE">是否补偿SE光斑</param>
        /// <param name="halfWidth"></param>
        /// <param name="halfHeight"></param>
        /// <param name="pixelSize"></param>
        /// <param name="magnification"></param>
        /// <param name="moveVectorR"></param>
        /// <param name="moveVectorRz"></param>
        public static void CCDCordToDestMoveVectorPolar(double curR, double curRz,
                            double cordX, double cordY,
                            double destX, double destY, bool toSE,
                            double halfWidth, double halfHeight, double pixelSize, double magnification,
                            ref double moveVectorR, ref double moveVectorRz)
        {
            double DistanceX = 0, DistanceY = 0;
            // Converts the selected pixel to a millimetre offset from the camera centre, as
            // CalcMarkCartesianCord does.
            CCDPixToMM(cordX, cordY, halfWidth, halfHeight, pixelSize, magnification, ref DistanceX, ref DistanceY);
            // MoveVectorPolar returns the target R and Rz that bring the point at that offset
            // under the camera centre.
            MoveVectorPolar(curR, curRz, DistanceX, DistanceY, destX, destY,
                ref moveVectorR, ref moveVectorRz);

            //光斑偏离修正
            //如果目标点是SE光斑点，需要考虑光斑偏离修正量
            if (toSE)
            {
                double _speX = 0.0, _speY = 0.0; //SE光斑所在位置@mm
                double _rotX = 0.0, _rotY = 0.0; //光斑弧长和弧度
                // The light spot's offset from the image centre in millimetres, computed with the
                // caller's image half sizes.
                CalcSESpotPositionMM(halfWidth, halfHeight, pixelSize, magnification, ref _speX, ref _speY);

                //Calc Rotation center
                var RotR = -moveVectorR + mCamCenterY;
                //相机中心到机械手旋转中心的弧长@mm
                if (RotR > Math.Abs(mCamCenterX) && RotR > Math.Abs(_speX))
                {
                    double _rio = 0.0; //旋转的弧度值
                    if (_speX / RotR > 1 || _speX / RotR < -1)
                    {
                        _rio = 0.0;
                    }
                    else
                    {
                        // _rio is the angle at the rotation centre between the camera axis and the
                        // spot, from its sideways offset over the radius; e.g. _speX 1 and RotR
                        // 100 give atan 0.01, about 0.573 degrees. The enclosing test needs RotR
                        // larger than both |CCDCenterX| and |_speX|, otherwise the target from
                        // MoveVectorPolar is kept uncorrected.
                        _rio = Math.Atan(_speX / RotR);
                    }

                    var _angle = _rio * 180 / Math.PI;
                    // The new radial distance subtracts the spot's Y offset and the sagitta RotR(1
                    // - cos _rio) of the arc; e.g. RotR 100, _speY 0.5 and _rio 0.01 give 100 -
                    // 0.5 - 0.005 = 99.495, so moveVectorR becomes -99.495 + CCDCenterY.
                    var _tan2arc = RotR - _speY - RotR * (1 - Math.Cos(_rio));
                    moveVectorR = -_tan2arc + mCamCenterY;
                    // Rz is reduced by the spot angle so that the spot, not the camera centre,
                    // lands on the selected point.
                    moveVectorRz = moveVectorRz - _angle;
                }
            }
            // Normalisation runs in both cases, so Rz ends in (-360, 0] whether or not the spot
            // correction applied.
            StdRz0ToN360(ref moveVectorRz);
        }

        /// <summary>
        /// 计算当前SE光斑的图像位置@mm
        /// </summary>
        /// <param name="halfWidth"></param>
        /// <param name="halfHeight"></param>
        /// <param name="pixelSize"></param>
        /// <param name="magnification"></param>
        /// <param name="SEX"></param>
        /// <param name="SEY"></param>
        public static void CalcSESpotPositionMM(double halfWidth, double halfHeight, double pixelSize, double magnification, ref double SEX, ref double SEY)
        {
            // The half sizes must describe the image the light spot pixel was recorded in, since
            // the spot is measured from that image's centre.
            CCDPixToMM(mSEPosPixX, mSEPosPixY, halfWidth, halfHeight, pixelSize, magnification, ref SEX, ref SEY);
        }
        #endregion

        #region 计算图像坐标转化绝对直角坐标系中的值（用于求点到点的距离）
        public static void ImgCordToImgCenterIM(double cordX, double cordY, double halfWidth, double halfHeight, ref double tranX, ref double tranY)
        {
            // Example: pixel (1100, 400) in an image with half sizes 1000 and 500 gives (100,
            // 100); Y is reversed so rows above the centre are positive.
            tranX = cordX - halfWidth;
            tranY = halfHeight - cordY;
        }
        /// <summary>
        /// 采用坐标系趋势转化
        /// </summary>
        /// <param name="cordX"></param>
        /// <param name="cordY"></param>
        /// <param name="halfWidth"></param>
        /// <param name="halfHeight"></param>
        /// <param name="tranX"></param>
        /// <param name="tranY"></param>
        public static void ImgCordToImgCenterFD(double cordX, double cordY, double halfWidth, double halfHeight, ref double tranX, ref double tranY)
        {
            // The same example gives (100, -100): Y keeps the image's downward direction.
            tranX = cordX - halfWidth;
            tranY = cordY - halfHeight;
        }
        #endregion

        #region 将直角坐标旋转成WS直角坐标（相机360°后） 
        public static void AlignWithWSCordIM(double cordX, double cordY, ref double rotX, ref double rotY)
        {
            // CordRotate with a positive angle turns a point clockwise in Y-up axes, so the
            // negated camera rotation turns the IM offset counter-clockwise by CCDRotation.
            var tempCCDRotation = -mCCDRotation;
            CordRotate(cordX, cordY, ref rotX, ref rotY, tempCCDRotation);
        }

        /// <summary>
        /// 采用坐标系趋势旋转的方式
        /// </summary>
        /// <param name="cordX"></param>
        /// <param name="cordY"></param>
        /// <param name="rotX"></param>
        /// <param name="rotY"></param>
        public static void AlignWithWSCordFD(double cordX, double cordY, ref double rotX, ref double rotY)
        {
            // Paired with the unflipped Y of the FD chain, +CCDRotation gives the same X as the IM
            // chain and the opposite Y.
            var tempCCDRotation = mCCDRotation;
            CordRotate(cordX, cordY, ref rotX, ref rotY, tempCCDRotation);
        }


        public static void CordRotate(double cordX, double cordY, ref double rotX, ref double rotY, double rotation)
        {
            // Rotation by the given degrees: (1, 0) at 90 becomes (0, -1) within rounding, a
            // clockwise turn in Y-up axes; any angle is accepted and converted with PI/180.
            rotX = cordX * Math.Cos(rotation * Math.PI / 180)
                    + cordY * Math.Sin(rotation * Math.PI / 180);
            rotY = -cordX * Math.Sin(rotation * Math.PI / 180)
                    + cordY * Math.Cos(rotation * Math.PI / 180);
        }
        #endregion

        #region 将像素距离转化为实际距离
        /// <summary>
        /// 将像素距离转化为实际距离
        /// </summary>
        /// <param name="pix"></param>
        /// <param name="pixelSize"></param>
        /// <param name="magnification"></param>
        /// <param name="distance"></param>
        public static void PixToDistmm(double pix, double pixelSize, double magnification, ref double distance)
        {
            // Example: 100 pixels, pixel size 5, magnification 10 and error 1 give 100 * 5 / 10000
            // * 1 = 0.05 mm; zero magnification yields infinity or NaN.
            distance = pix * pixelSize / (magnification * 1000) * mCCDMagnificationError;//距离转换
        }
        #endregion

        #region 转化为真实物理世界坐标
        /// <summary>
        /// 将实际距离转化为像素坐标
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="pixelSize"></param>
        /// <param name="magnification"></param>
        /// <param name="mCCDMagnificationError"></param>
        /// <param name="pix"></param>
        public static void DistmmToPix(double distance, double pixelSize, double magnification, double mCCDMagnificationError, ref double pix)
        {
            // Inverse of PixToDistmm, but with the magnification error taken from the argument,
            // which hides the property of the same name; 0.05 mm with error 1, magnification 10
            // and pixel size 5 gives 100 pixels.
            pix = distance / mCCDMagnificationError * magnification * 1000 / pixelSize;
        }

        /// <summary>
        /// 相机图像坐标系下的移动量转换为WS直角坐标系下的移动量
        /// </summary>
        /// <param name="curR"></param>
        /// <param name="camX"></param>
        /// <param name="camY"></param>
        /// <param name="CurRz"></param>
        /// <param name="ZeroRz"></param>
        /// <param name="WSCordX"></param>
        /// <param name="WSCordY"></param>
        public static void CamCordToWSCartesian(double curR, double camX, double camY,
            double CurRz, double ZeroRz, ref double WSCordX, ref double WSCordY)
        {
            // The relative angle is folded into (-360, 360); sine and cosine repeat every 360
            // degrees, so this only bounds the value.
            double _rz = CurRz - ZeroRz;
            StdRzN360ToP360(ref _rz);
            // The point sits at the camera's sideways offset plus camX and at radial distance
            // -curR + CCDCenterY plus camY from the rotation centre; e.g. both centres 0, curR
            // -100, camera offset (0, 0) and a relative angle of 90 turn (0, 100) into (100, 0)
            // within rounding.
            CordRotate(mCamCenterX + camX, -curR + mCamCenterY + camY, ref WSCordX, ref WSCordY, _rz);
        }

        /// <summary>
        /// 将极坐标转换为直角坐标
        /// </summary>
        /// <param name="R"></param>
        /// <param name="Theta"></param>
        /// <param name="cordX"></param>
        /// <param name="cordY"></param>
        public static void PolarToCatesian(double R, double Theta, ref double cordX, ref double cordY)
        {
            // The X of the point before rotation is the camera's sideways offset, so R is the
            // radial distance along the camera axis and Theta the turn in degrees.
            CordRotate(mCamCenterX, R, ref cordX, ref cordY, Theta);
        }

        /// <summary>
        /// WS直角坐标系原点在圆心，不计算Zero Rz 修正量
        /// </summary>
        /// <param name="cordR"></param>
        /// <param name="cordRz"></param>
        /// <param name="cordX"></param>
        /// <param name="cordY"></param>
        public static void WSPolarToCartesianIgnoreZeroRz(double cordR, double cordRz, ref double cordX, ref double cordY)
        {
            var RzAngle = cordRz;
            // Folding Rz into (-360, 0] leaves its sine and cosine unchanged; the stage R is
            // turned into a radial distance with -R + CCDCenterY before conversion, and ZeroRz is
            // not applied.
            StdRz0ToN360(ref RzAngle);
            PolarToCatesian(-cordR + mCamCenterY, RzAngle, ref cordX, ref cordY);
        }

        #endregion

        #region 计算WS直角坐标偏移量
        /// <summary>
        /// 计算从当前位置移动到目标位置的极坐标的运动量
        /// </summary>
        /// <param name="curR"></param>
        /// <param name="curRz"></param>
        /// <param name="distanceX"></param>
        /// <param name="distanceY"></param>
        /// <param name="destX"></param>
        /// <param name="destY"></param>
        /// <param name="moveVectorR"></param>
        /// <param name="moveVectorRz"></param>
        public static void MoveVectorPolar(double curR, double curRz,
            double distanceX, double distanceY,
            double destX, double destY,
            ref double moveVectorR, ref double moveVectorRz)
        {
            // The camera centre sits at (CCDCenterX, CRP) relative to the rotation centre in the
            // current stage frame, and the target point at (CCDCenterX + distanceX, CRP +
            // distanceY).
            var CRP = -curR + mCamCenterY;//旋转中心到CCD的距离
            var RRP = 0.0;
            var RRZ = 0.0;
            var RRZ1 = 0.0;

            //CCD中心到机械手旋转中心的弧长
            if (CRP < 0)
            {
                // RRP is the target's squared radius minus CCDCenterX squared, the squared Y a
                // point with X = CCDCenterX needs to lie on the same circle; at or below zero the
                // target is nearer the rotation centre than the camera's sideways offset, so R
                // becomes CCDCenterY and Rz stays at curRz.
                RRP = (CRP + distanceY) * (CRP + distanceY) + (mCamCenterX + distanceX) * (mCamCenterX + distanceX) - mCamCenterX * mCamCenterX;
                if (RRP <= 0.0)
                {
                    RRZ = 0.0;
                    RRZ1 = 0.0;
                }
                else
                {
                    RRZ = -Math.Sqrt(RRP);
                    // For a negative CRP the turn is built in two steps, first to the circle point
                    // with negative Y, then from it to the positive one; the sum equals
                    // atan2(√RRP, CCDCenterX) − atan2(target Y, target X), as in the other branch,
                    // and RRZ ends positive.
                    RRZ1 = 180.0 / Math.PI * (Math.Atan2(RRZ, mCamCenterX) - Math.Atan2(CRP + distanceY, mCamCenterX + distanceX));

                    RRZ = -RRZ;
                    // RRZ is positive again here, so this adds the angle from the mirrored lower
                    // point up to the upper one.
                    RRZ1 += 180.0 / Math.PI * (Math.Atan2(RRZ, mCamCenterX) - Math.Atan2(-RRZ, mCamCenterX));
                }
            }
            else
            {
                // The same squared-radius test as in the negative branch.
                RRP = (CRP + distanceY) * (CRP + distanceY) + (mCamCenterX + distanceX) * (mCamCenterX + distanceX) - mCamCenterX * mCamCenterX;
                if (RRP <= 0.0)
                {
                    RRZ = 0.0;
                    RRZ1 = 0.0;
                }
                else
                {
                    // Example with both camera centres 0 and curR -100: CRP is 100, and a target
                    // offset (10, 0) gives RRP 10100, RRZ 100.499 and a turn of 90 − 84.29 = 5.71
                    // degrees.
                    RRZ = Math.Sqrt(RRP);
                    RRZ1 = 180.0 / Math.PI * (Math.Atan2(RRZ, mCamCenterX) - Math.Atan2(CRP + distanceY, mCamCenterX + distanceX));
                }
            }

            // Inverts CRP = -R + CCDCenterY so the returned R puts the camera at radial distance
            // RRZ; in the example R becomes -100.499.
            moveVectorR = -RRZ + mCamCenterY;//旋转中心到CCD距离

            //计算Rz旋转角度
            moveVectorRz = curRz + RRZ1;

            // The target Rz is the current Rz plus the turn, folded into (-360, 0]; 5.71 added to
            // a current 0 gives -354.29.
            StdRz0ToN360(ref moveVectorRz);
        }

        public static void CCDCalibrationAngle(double R, double delta, ref double Rz)
        {
            // Returns the angle in degrees whose sine is delta / R; R at or below 1e-6, negative
            // values included, gives 0, and |delta| greater than R makes Asin return NaN. Example
            // R 100, delta 1 gives 0.573 degrees.
            Rz = 0;
            if (R > 0.000001)
                Rz = Math.Asin(delta / R) * 180 / Math.PI;
        }

        public static void CalcAngleAtan(double x1, double y1, double x2, double y2, ref double Rz)
        {
            double deltaX = x2 - x1;
            double deltaY = y2 - y1;
            // The angle is measured from the +Y axis towards +X; only segments rising by more than
            // 1e-6 in Y give a value, others leave 0. Example (0, 0) to (1, 1) gives 45 degrees.
            Rz = 0;
            if (deltaY > 0.000001)
                Rz = Math.Atan(deltaX / deltaY) * 180 / Math.PI;
        }
        #endregion

        #region 将物理坐标转换为逻辑坐标
        public static void CalcTestPositionMoveVectorCartesian(int startCellRow, int startCellCol, double startCellPosX, double startCellPosY,
            int cellRow, int cellCol, double cellHeight, double cellWidth,
            ref double destX, ref double destY)
        {
            // Columns to the right add to X, while higher row numbers lower Y; e.g. start cell row
            // 2, column 3 at (10, 20), target row 4, column 5, height 2 and width 3 give (16, 16).
            destX = startCellPosX + (cellCol - startCellCol) * cellWidth;
            destY = startCellPosY + (startCellRow - cellRow) * cellHeight;
        }

        /// <summary>
        /// 标准直角坐标系下的坐标转换为标准极坐标系坐标
        /// </summary>
        /// <param name="CartesianX">直角坐标系坐标X</param>
        /// <param name="CartesianY">直角坐标系坐标Y</param>
        /// <param name="PolarR">极坐标系半径R</param>
        /// <param name="PolarRz">极坐标系角度Rz</param>
        public static void WSCordCartesianToPolar(double CartesianX, double CartesianY, ref double PolarR, ref double PolarRz)
        {
            // Values within 1e-6 of zero count as zero, so points on or near an axis get exact
            // angles 0, 90, 180 or 270 and the origin gives R 0 and Rz 0; results lie in [0, 360).
            if (Math.Abs(CartesianX) <= 0.000001 && Math.Abs(CartesianY) <= 0.000001)
            {
                PolarR = 0;
                PolarRz = 0;
            }
            else if (Math.Abs(CartesianX) <= 0.000001)
            {
                PolarR = Math.Abs(CartesianY);
                if (CartesianY > 0)
                {
                    PolarRz = 90;
                }
                else
                {
                    PolarRz = 270;
                }
            }
            else if (Math.Abs(CartesianY) <= 0.000001)
            {
                PolarR = Math.Abs(CartesianX);
                if (CartesianX > 0)
                {
                    PolarRz = 0;
                }
                else
                {
                    PolarRz = 180;
                }
            }
            else
            {
                PolarR = Math.Sqrt((CartesianX * CartesianX) + (CartesianY * CartesianY));
                if (Math.Abs(CartesianX) <= 0.000001)
                {
                    PolarRz = 0;
                }
                else
                {
                    // The first-quadrant reference angle from |Y / X| is then placed by quadrant;
                    // e.g. (-1, 1) gives 45 and then 135, and (1, -1) gives 315.
                    PolarRz = Math.Atan(Math.Abs(CartesianY / CartesianX)) * 180 / Math.PI;
                }
                if (CartesianX < 0.000001 && CartesianY > 0.000001)
                {
                    PolarRz = 180 - PolarRz;  //第二象限
                }
                else if (CartesianX < 0.000001 && CartesianY < 0.000001)
                {
                    PolarRz = 180 + PolarRz;    //第三象限
                }
                else if (CartesianX > 0.000001 && CartesianY < 0.000001)
                {
                    PolarRz = 360 - PolarRz;    //第四象限
                }
                else
                {
                    //正常值 PolarRz = PolarRz
                }
            }
        }

        /// <summary>
        /// 标准极坐标系下的坐标转换为标准直角坐标系坐标
        /// </summary>
        /// <param name="PolarR">极坐标系半径R</param>
        /// <param name="PolarRz">极坐标系角度Rz</param>
        /// <param name="CartesianX">直角坐标系坐标X</param>
        /// <param name="CartesianY">直角坐标系坐标Y</param>
        public static void WSCordPolarToWSCartesian(double PolarR, double PolarRz, ref double CartesianX, ref double CartesianY)
        {
            // C# % keeps the sign of the input, so 370 becomes 10 and -30 stays -30, which is
            // then taken as 330.
            PolarRz %= 360;
            if (PolarRz < 0) PolarRz += 360;
            // Angles within 1e-6 of 0, 90, 180 or 270 are set exactly, which avoids residues such
            // as cos 90 degrees coming out near 6e-17 instead of 0.
            if (Math.Abs(PolarRz) <= 0.000001)
            {
                CartesianX = PolarR; CartesianY = 0;
            }
            else if (Math.Abs(PolarRz - 180) <= 0.000001)
            {
                CartesianX = -PolarR; CartesianY = 0;
            }
            else if (Math.Abs(PolarRz - 90) <= 0.000001)
            {
                CartesianX = 0; CartesianY = PolarR;
            }
            else if (Math.Abs(PolarRz - 270) <= 0.000001)
            {
                CartesianX = 0; CartesianY = -PolarR;
            }
            else
            {

                // Other angles are reduced to a first-quadrant reference and the signs set by
                // quadrant; e.g. 120 uses 60, giving X = -R * 0.5 and Y = R * 0.866.
                if (PolarRz > 0 && PolarRz < 90)
                {
                    CartesianX = PolarR * Math.Cos(PolarRz * Math.PI / 180);
                    CartesianY = PolarR * Math.Sin(PolarRz * Math.PI / 180);
                }
                else if (PolarRz > 90 && PolarRz < 180)
                {
                    PolarRz = 180 - PolarRz;
                    CartesianX = -(PolarR * Math.Cos(PolarRz * Math.PI / 180));
                    CartesianY = PolarR * Math.Sin(PolarRz * Math.PI / 180);
                }
                else if (PolarRz > 180 && PolarRz < 270)
                {
                    PolarRz -= 180;
                    CartesianX = -(PolarR * Math.Cos(PolarRz * Math.PI / 180));
                    CartesianY = -(PolarR * Math.Sin(PolarRz * Math.PI / 180));
                }
                else if (PolarRz > 270 && PolarRz < 360)
                {
                    PolarRz = 360 - PolarRz;
                    CartesianX = PolarR * Math.Cos(PolarRz * Math.PI / 180);
                    CartesianY = -(PolarR * Math.Sin(PolarRz * Math.PI / 180));
                }
            }

        }

        public static void StageCordPolarToWSPolar(double stagePolarR, double stagePolarRz, ref double wsPolarR, ref double wsPolarRz)
        {
            // R is negated and the angle mirrored about 90 degrees; stage (50, 30) gives (-50,
            // 60). Applying the mapping twice returns the input.
            wsPolarR = -stagePolarR;
            wsPolarRz = 90 - stagePolarRz;
        }

        public static void WSPolarToStageCordPolar(double wsPolarR, double wsPolarRz, ref double stagePolarR, ref double stagePolarRz)
        {
            // The same formula as StageCordPolarToWSPolar, so converting there and back returns
            // the input.
            stagePolarR = -wsPolarR;
            stagePolarRz = 90 - wsPolarRz;
        }

        #endregion

        #region 将操作坐标系坐标转换回机械手初始坐标
        public static void MoveToZeroPolar(double R, double Rz, double ZeroRz, ref double PolarR, ref double PolarRz)
        {
            double _rioR = 0.0;
            double _R = R;

            //将机械手左右位置分开计算
            if (R > Math.Abs(mCamCenterX))
            {
                // For a radius beyond the camera's sideways offset, _rioR is the angle in degrees
                // whose sine is CCDCenterX / R and _R the remaining leg sqrt(R² − CCDCenterX²);
                // e.g. offset 3 and R 5 give 36.87 degrees and 4.
                CCDCalibrationAngle(R, mCamCenterX, ref _rioR);
                _R = R * Math.Cos(Math.Asin(mCamCenterX / R));
            }
            else
            {
                // Otherwise the radial distance is 0 and Rz is folded: values in [0, 180) become
                // 90 − Rz and others Rz − 90, e.g. 200 becomes 110.
                _R = 0;
                if (Rz >= 0 && Rz < 180)
                    Rz = 90 - Rz;
                else
                    Rz = Rz - 90;
            }

            // The leg is turned back into a stage R with -_R + CCDCenterY, and the angle is
            // mirrored about 90, shifted by ZeroRz and reduced by _rioR; e.g. offsets 0, R 50, Rz
            // 30 and ZeroRz 0 give R -50 and Rz 60, folded to -300.
            PolarR = -_R + mCamCenterY;
            PolarRz = 90 - Rz + ZeroRz - _rioR;
            StdRz0ToN360(ref PolarRz);
        }
        #endregion

        #region 将晶圆图像旋转180度处理
        /// <summary>
        /// 将晶圆图像旋转180度处理
        /// </summary>
        /// <param name="PolarRz"></param>
        public static void WaferCordPolarToWSPolar(ref double PolarRz)
        {
           
            //180是以相机和来料方向作为基准坐标
            PolarRz = PolarRz + 180;

            // Only results above 360 are wrapped, so 90 gives 270, 200 gives 20, 180 gives exactly
            // 360, and inputs below -180 stay negative.
            if (PolarRz > 360)
            {
                PolarRz = PolarRz - 360;
            }
        }
        #endregion

        #region Determin Circle by 3 Points
        public static void CalcCircleCenter(double x1, double y1, double x2, double y2, double x3, double y3, ref double centerX, ref double centerY)
        {
            // Each pair of points gives a perpendicular-bisector equation kx·cx + ky·cy = bk, and
            // the two equations are solved by Cramer's rule with det.
            double kx1 = x1 - x2;
            double ky1 = y1 - y2;
            double kx2 = x1 - x3;
            double ky2 = y1 - y3;
            double bk1 = (x1 * x1 - x2 * x2 + y1 * y1 - y2 * y2) / 2;
            double bk2 = (x1 * x1 - x3 * x3 + y1 * y1 - y3 * y3) / 2;
            double det = ky1 * kx2 - kx1 * ky2;

            // Collinear or repeated points make det near zero, and the centre is returned as (0,
            // 0).
            if (Math.Abs(det) < 0.00001)
            {
                centerX = 0;
                centerY = 0;
            }
            else
            {
                // Example (2, 1), (1, 2), (0, 1): kx1 1, ky1 -1, kx2 2, ky2 0, bk1 0, bk2 2 and
                // det -2 give centre (1, 1).
                centerX = -(ky2 * bk1 - ky1 * bk2) / det;
                centerY = -(kx1 * bk2 - kx2 * bk1) / det;
            }
        }
        #endregion

        /// <summary>
        /// 实现四点求解水平直线拟合并且返回拟合线系数
        /// </summary>
        /// <param name="x">X集合</param>
        /// <param name="y">Y集合</param>
        /// <param name="a">系数a</param>
        /// <param name="b">系数b</param>
        public static void LinearFit(double[] x, double[] y, ref double a, ref double b)
        {
            //定义变量
            double so1 = 0;
            double so2 = 0;
            double so3 = 0;
            double so4 = 0;

            // x.Length sets the count, so y must have at least as many entries; the four sums feed
            // the least-squares line y = a·x + b.
            int size = x.Length;

            for (int i = 0; i < size; i++)
            {
                so1 += x[i];
                so2 += y[i];
                so3 += x[i] * y[i];
                so4 += x[i] * x[i];
            }

            //计算y = ax + b方程的系数
            a = (size * so3 - so1 * so2) / (size * so4 - so1 * so1 + 0.0000000001);
            // An empty array gives b as 0 / 0, which is NaN.
            b = (so2 - a * so1) / size;
        }

        #region 图片数据处理

        public static void GetImgByteData(Bitmap bmp, out byte[] rgbValues)
        {
            Rectangle rect = new Rectangle(0, 0, bmp.Width, bmp.Height);

            System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(rect,
            System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat);

            IntPtr ptr = bmpData.Scan0;

            // The copy includes each row's stride padding, so row y starts at y * Stride in the
            // array, not y * Width; a 10-pixel-wide 8-bit image with stride 12 yields 12 bytes per
            // row.
            int bytes = Math.Abs(bmpData.Stride) * bmp.Height;
            rgbValues = new byte[bytes];

            System.Runtime.InteropServices.Marshal.Copy(ptr, rgbValues, 0, bytes);

            // Unlocking releases the lock taken above; the bitmap's pixels are left as they were.
            bmp.UnlockBits(bmpData);


        }

        public static void ByteToBitMap(byte[] rgbValues, int imgWidth, int imgHeight, ref Bitmap bmp, ref IntPtr pData)
        {
            try
            {
                // The unmanaged buffer is allocated here and returned through pData; the Bitmap
                // built on it uses that memory in place, so pData must stay allocated while the
                // bitmap is in use and be freed by the caller afterwards.
                pData = System.Runtime.InteropServices.Marshal.AllocHGlobal(imgWidth * imgHeight);

                System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, pData, imgWidth * imgHeight);

                // The stride equals imgWidth, and GDI+ requires a stride that is a multiple of 4,
                // so other widths make this constructor throw; any exception is swallowed, leaving
                // bmp as passed in while pData may already hold a new block.
                bmp = new Bitmap(imgWidth, imgHeight, imgWidth,
                        System.Drawing.Imaging.PixelFormat.Format8bppIndexed,
                            pData);

                System.Drawing.Imaging.ColorPalette cp = bmp.Palette;
                // Each palette index i maps to the gray (i, i, i), so stored bytes read as
                // brightness.
                for (int i = 0; i < 256; i++)
                {
                    cp.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
                }

                // The Palette getter returns a copy, so the edited palette takes effect only once
                // it is assigned back.
                bmp.Palette = cp;
            }
            catch (Exception)
            {
            }
        }

        public static void ByteToBitMap32( byte[] rgbValues, int imgWidth, int imgHeight, ref Bitmap bmp, ref IntPtr pData)
        {
            try
            {
                // Four bytes per pixel (B, G, R, A), so a row is imgWidth * 4 bytes.
                pData = System.Runtime.InteropServices.Marshal.AllocHGlobal(imgWidth * imgHeight * 4);

                System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, pData, imgWidth * imgHeight * 4);

                // A stride of imgWidth * 4 is a multiple of 4 for any width, and the input must
                // hold at least imgWidth * imgHeight * 4 bytes; as in the 8-bit version, pData
                // must outlive the bitmap and any exception is swallowed.
                bmp = new Bitmap(imgWidth, imgHeight, imgWidth * 4,
                        System.Drawing.Imaging.PixelFormat.Format32bppArgb,
                            pData);

                // A 32-bit bitmap has no palette entries, so this loop runs only where one exists.
                System.Drawing.Imaging.ColorPalette cp = bmp.Palette;
                for (int i = 0; i < cp.Entries.Length; i++)
                {
                    cp.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
                }

                bmp.Palette = cp;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Transfrom 8bit rgb image into 32 bit rgb 
        /// </summary>
        /// <param name="bitmap"></param>
        public static void Bit8To32(ref Bitmap bitmap)
        {
            // The source is locked as 8-bit indexed and its palette is not consulted: each index
            // byte is written as blue, green and red with alpha 255, so the result is gray only
            // where the palette was.
            Bitmap S = bitmap;
            // lock the source bitmap in memory
            System.Drawing.Imaging.BitmapData sourceData = S.LockBits(new Rectangle(0, 0, S.Width,
                S.Height), System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            // Create destination Bitmap
            Bitmap D = new Bitmap(S.Width, S.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // lock destination bitmap in memory
            System.Drawing.Imaging.BitmapData destData = D.LockBits(new Rectangle(0, 0, D.Width, D.Height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // pointer to the source image bits
            unsafe
            {
                byte* sourcePtr = (byte*)sourceData.Scan0.ToPointer();

                // pointer to destination image bits
                byte* destPtr = (byte*)destData.Scan0.ToPointer();

                // copy the pixels from source image into the ARGB destination
                for (int y = 0; y < S.Height; y++)
                {
                    // Each source byte advances the source by 1 and the destination by 4.
                    for (int x = 0; x < S.Width; x++)
                    {

                        // write to destination pointer the source pointer bytes
                        *destPtr++ = *sourcePtr;
                        *destPtr++ = *sourcePtr;
                        *destPtr++ = *sourcePtr++;
                        *destPtr++ = 255;
                    }
                    // we need to skip bits because of width differences

                    sourcePtr += sourceData.Stride - S.Width;
                    // After each row both pointers skip their padding; for width 10 the 8-bit
                    // stride is 12, so 2 bytes are skipped, while the 32-bit stride is 40 and
                    // nothing is.
                    destPtr += destData.Stride - S.Width * 4;
                }
            }

            // done with the bitmaps, so unlock the bits in memory
            S.UnlockBits(sourceData);
            D.UnlockBits(destData);
            // The ref now points to the new 32-bit bitmap; the source bitmap object is left as it
            // was.
            bitmap = D;
        }
        #endregion

        #region 32位彩色图转成8位灰度图
        /// <summary>
        /// C# 通过 指针 实现 32位彩色图转成8位灰度图,(加权灰度化法ey= 0.299r + 0.587g+0.114b) 
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static Bitmap Bit32To8(Bitmap original)
        {
            if (original != null)
            {
                Rectangle rect = new Rectangle(0, 0, original.Width, original.Height);
                // Locking as Format32bppRgb gives four bytes per pixel in blue, green, red, unused
                // order, so the fourth byte of each pixel is skipped.
                System.Drawing.Imaging.BitmapData bmpData1 = original.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format32bppRgb);

                int colorbytes = 4;
                int width = bmpData1.Width;
                int height = bmpData1.Height;

                int bytes = bmpData1.Stride;
                // The row padding beyond the pixels; 4-byte pixels already fill a multiple of 4,
                // so this is 0 unless the stride differs.
                int temp = bytes - width * colorbytes;

                IntPtr pt0 = bmpData1.Scan0;
                int numBytes = bmpData1.Stride * height;

                int k = 0;//数组索引
                int m = 0;
                byte[] rgbValues = new byte[numBytes];
                System.Runtime.InteropServices.Marshal.Copy(pt0, rgbValues, 0, numBytes);
                byte[] graybytes = new byte[width * height];

                byte b, g, r, Gray;
                for (int i = 0; i < height; ++i)
                {
                    for (int j = 0; j < width; ++j)
                    {
                        b = rgbValues[k];
                        g = rgbValues[k + 1];
                        r = rgbValues[k + 2];
                        // The weights sum to 1, so equal channels keep their value ((200, 200,
                        // 200) gives 200); the cast truncates the fraction.
                        Gray = (byte)(0.299 * r + 0.587 * g + 0.114 * b);
                        graybytes[m] = Gray;
                        k += 4;
                        m++;
                    }
                    k += temp;
                }
                System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, pt0, numBytes);
                original.UnlockBits(bmpData1);
                // The packed gray bytes, one per pixel with no padding, go into a new 8-bit bitmap
                // with a gray palette; a null input returns null.
                Bitmap grayBmp = BuiltGrayBitmap(graybytes, width, height);
                return grayBmp;
            }
            else
            {
                return null;
            }
        }
        #endregion

        #region 图片数据与指针转换
        /// <summary>
        /// 转换图像数据 从Bitmap到byte[]
        /// </summary>
        /// <param name="width">图像宽度</param>
        /// <param name="height">图像高度</param>
        /// <param name="channel">通道数</param>
        /// <param name="img">指定的图像</param>
        /// <returns>转换后的图像数据</returns>
        public static byte[] GetByteStreamFromBitmap(int width, int height, int channel, Bitmap img)
        {
            // The result is packed with width * channel bytes per row; channel must equal the
            // bytes per pixel of img's format for the rows to line up.
            byte[] result = new byte[width * height * channel];
            BitmapData bmpData1 = img.LockBits(new Rectangle(0, 0, width, height), System.Drawing.Imaging.ImageLockMode.ReadOnly, img.PixelFormat);
            int bytes = bmpData1.Stride;
            // temp is the padding at the end of each locked row.
            int temp = bytes - width * channel;

            int bitbytes = bmpData1.Stride * height;
            byte[] rgbValues = new byte[bmpData1.Stride * height];
            System.Runtime.InteropServices.Marshal.Copy(bmpData1.Scan0, rgbValues, 0, rgbValues.Length);
            // The bitmap is unlocked before repacking, since all data is already in the managed
            // copy.
            img.UnlockBits(bmpData1);

            // The copy walks each row's pixel bytes and skips its padding; e.g. width 10, channel
            // 1 and stride 12 copy 10 bytes, then skip 2.
            for (int cx = 0, index = 0, i = 0; i < height; i++)
            {
                for (int j = 0; j < width * channel; j++)
                {
                    result[cx++] = rgbValues[index++];
                }
                index += temp;
            }

            return result;
        }

        public static void InputOutputByteFlip(ref byte[] rgbValues, int width, int height, int flipMode)
        {
            // Mode 0 returns the array as is, without building a bitmap.
            if (flipMode == 0)
                return;

            Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
            System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat);

            // Each packed row of the array goes to its own row of the bitmap, whose stride is
            // padded to a multiple of 4.
            for (int y = 0; y < height; y++)
            {
                System.Runtime.InteropServices.Marshal.Copy(rgbValues, y * width, bmpData.Scan0 + y * bmpData.Stride, width);
            }

            bmp.UnlockBits(bmpData);

            // Mode 1 mirrors left to right, mode 2 (a 180-degree turn plus a horizontal mirror)
            // turns the image upside down, and mode 3 turns it 180 degrees; other values leave the
            // pixels unchanged but still repack the array.
            switch (flipMode)
            {
                case 0:

                    break;
                case 1:
                    bmp.RotateFlip(System.Drawing.RotateFlipType.RotateNoneFlipX);
                    break;
                case 2:
                    bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipX);
                    break;
                case 3:
                    bmp.RotateFlip(System.Drawing.RotateFlipType.Rotate180FlipNone);
                    break;
            }

            // The array is replaced by a new packed one read back from the bitmap; the input must
            // hold width * height bytes, one per pixel.
            rgbValues = GetByteStreamFromBitmap(width, height, 1, bmp);
            bmp.Dispose();
        }
        public static void InputOutputByteRotate(ref byte[] rgbValues, int width, int height, IntPtr intPtr)
        {
            byte[] rgbValues1 = new byte[width * height];
            // width * height bytes are read from intPtr; the incoming rgbValues contents are not
            // read, only replaced.
            System.Runtime.InteropServices.Marshal.Copy(intPtr, rgbValues1, 0, width * height);

            Bitmap bmp = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            System.Drawing.Imaging.BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
            System.Drawing.Imaging.ImageLockMode.ReadWrite, bmp.PixelFormat);

            IntPtr ptr = bmpData.Scan0;

            // One packed row at a time, as in InputOutputByteFlip.
            for (int y = 0; y < height; y++)
            {
                System.Runtime.InteropServices.Marshal.Copy(rgbValues1, y * width, ptr + y * bmpData.Stride, width);
            }

            bmp.UnlockBits(bmpData);

            // Passing the bytes through a padded bitmap and back keeps their order, so the result
            // is a packed copy of the data at intPtr.
            rgbValues = GetByteStreamFromBitmap(width, height, 1, bmp);
            bmp.Dispose();
        }
        #endregion

        #region 图像旋转操作

        private static void RotationImage(ref Bitmap bitmap, int angle)//正数为顺时针方向
        {
            // The source must be 8-bit indexed for Bit8To32; afterwards the ref points to the
            // 32-bit copy.
            Bit8To32(ref bitmap);

            //创建空白图 
            Image img = new Bitmap(bitmap.Width, bitmap.Height);

            //创建图形引擎 
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(img);

            //设置旋转轴心 
            g.TranslateTransform(bitmap.Width / 2, bitmap.Height / 2);

            //应用旋转到图形化引擎 
            g.RotateTransform(angle);


            //绘制图像 
            g.DrawImage(bitmap, -bitmap.Width / 2, -bitmap.Height / 2);
            //保存转换后图片
            bitmap = new Bitmap(img);
            // The output keeps the input size and turns about the centre, so corners turned
            // outside the frame are cut off. The file name is the angle and the current tick count
            // under Images\SrcImages in the working directory; Save throws if that folder is
            // missing.
            string name = System.Environment.CurrentDirectory + string.Format("\\Images\\SrcImages\\{0}_{1}.png",
                angle, DateTime.Now.Ticks);
            
            bitmap.Save(name, System.Drawing.Imaging.ImageFormat.Png);
        }

        /// <summary>
        ///     图片旋转，顺时针方向，角度为负数
        /// </summary>
        private static Bitmap RotationImage(Bitmap source, int angle)
        {
            // The palette copy is taken before drawing and given to the new bitmap afterwards.
            System.Drawing.Imaging.ColorPalette pal = DeepCopy.DeepCopyObject<System.Drawing.Imaging.ColorPalette>(source.Palette);//创建一个原图调色板
            Bitmap oriNew = new Bitmap(source.Width, source.Height);
            System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(oriNew);
            g.TranslateTransform(source.Width / 2, source.Height / 2); //矩阵旋转
            // The angle is negated, so a positive angle turns the picture counter-clockwise on
            // screen, where the Y axis points down.
            g.RotateTransform(-angle);
            g.DrawImage(source, -source.Width / 2, -source.Height / 2);
            oriNew.Palette = pal;//根据原图的调色板来重构新图的调色板
            // The drawn image becomes an 8-bit gray bitmap through RgbToGrayScale, which locks it
            // as 24-bit colour.
            oriNew = RgbToGrayScale(oriNew);
            // A copy is saved as BMP to a fixed path before returning; Save throws if that path
            // cannot be written.
            oriNew.Save("D://qwe.bmp", System.Drawing.Imaging.ImageFormat.Bmp);
            return oriNew;
        }
        #endregion


        #region 
        /// <summary>
        /// C# 通过 指针 实现 24位彩色图转成8位灰度图,(加权灰度化法ey= 0.299r + 0.587g+0.114b) 
        /// </summary>
        /// <param name="original"></param>
        /// <returns></returns>
        public static Bitmap RgbToGrayScale(Bitmap original)
        {
            if (original != null)
            {
                Rectangle rect = new Rectangle(0, 0, original.Width, original.Height);
                // Locking as Format24bppRgb presents the pixels as three bytes each in blue,
                // green, red order, converting from the bitmap's own format.
                System.Drawing.Imaging.BitmapData bmpData1 = original.LockBits(rect, System.Drawing.Imaging.ImageLockMode.ReadOnly, System.Drawing.Imaging.PixelFormat.Format24bppRgb);

                int colorbytes = 3;
                int width = bmpData1.Width;
                int height = bmpData1.Height;

                int bytes = bmpData1.Stride;
                // 3-byte pixels leave padding; e.g. width 10 needs 30 bytes and the stride is 32,
                // so 2 bytes are skipped per row.
                int temp = bytes - width * colorbytes;

                IntPtr pt0 = bmpData1.Scan0;
                int numBytes = bmpData1.Stride * height;

                int k = 0;//数组索引
                int m = 0;
                byte[] rgbValues = new byte[numBytes];
                System.Runtime.InteropServices.Marshal.Copy(pt0, rgbValues, 0, numBytes);
                byte[] graybytes = new byte[width * height];

                byte b, g, r, Gray;
                for (int i = 0; i < height; ++i)
                {
                    for (int j = 0; j < width; ++j)
                    {
                        b = rgbValues[k];
                        g = rgbValues[k + 1];
                        r = rgbValues[k + 2];
                        // The same weights as Bit32To8.
                        Gray = (byte)(0.299 * r + 0.587 * g + 0.114 * b);
                        graybytes[m] = Gray;
                        k += 3;
                        m++;
                    }
                    k += temp;
                }
                System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, pt0, numBytes);
                original.UnlockBits(bmpData1);
                Bitmap grayBmp = BuiltGrayBitmap(graybytes, width, height);
                return grayBmp;
            }
            else
            {
                return null;
            }
        }

        private static Bitmap BuiltGrayBitmap(byte[] rawValues, int width, int height)
        {
            //New empty bitmap
            Bitmap dest = new Bitmap(width, height, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            System.Drawing.Imaging.BitmapData bmpData = dest.LockBits(new Rectangle(0, 0, width, height),
                System.Drawing.Imaging.ImageLockMode.WriteOnly,
                System.Drawing.Imaging.PixelFormat.Format8bppIndexed);

            // Here stride holds the padding per row (Stride minus Width), not the stride itself;
            // rawValues must hold width * height bytes.
            int stride = bmpData.Stride - bmpData.Width;
            IntPtr iptr = bmpData.Scan0;
            int scanBytes = bmpData.Stride * bmpData.Height;
            byte[] rgbValues = new byte[scanBytes];

            //Set each pixel's stride
            int offset = 0, stopAddress = 0;
            // Packed input bytes are spread out to padded rows before one bulk copy into the
            // locked memory.
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    rgbValues[stopAddress++] = rawValues[offset++];
                }
                stopAddress += stride;
            }

            System.Runtime.InteropServices.Marshal.Copy(rgbValues, 0, iptr, scanBytes);
            dest.UnlockBits(bmpData);

            //Get a 256 grayscale palette
            System.Drawing.Imaging.ColorPalette pal = null;
            // ColorPalette has no public constructor, so a palette is taken from a throwaway 1x1
            // 8-bit bitmap and then filled with grays.
            using (Bitmap oriNew = new Bitmap(1, 1, System.Drawing.Imaging.PixelFormat.Format8bppIndexed)) //创建一个8位灰度图作为原始图第三方参考
            {
                pal = oriNew.Palette;//创建调色板
            }

            for (int i = 0; i < 256; i++)
            {
                pal.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
            }
            // Assigning the palette back is needed because the getter hands out a copy.
            dest.Palette = pal;//根据原图的调色板来重构新图的调色板

            return dest;
        }

        #endregion

        #region 角度转化

        /// <summary>
        /// 将角度转换为-360-360°范围的值
        /// </summary>
        /// <param name="Rz"></param>
        public static void StdRzN360ToP360(ref double Rz)
        {
            while (Rz >= 360.0) Rz -= 360; //兼容-360<Rz<0的情况
            while (Rz <= -360.0) Rz += 360;//兼容-360<Rz<0的情况
        }
        /// <summary>
        /// 将角度转换为-360-0°范围的值
        /// </summary>
        /// <param name="Rz"></param>
        public static void StdRz0ToN360(ref double Rz)
        {
            while (Rz > 0.0) Rz -= 360;
            while (Rz <= -360.0) Rz += 360;
        }

        public static void StdRz0To360(ref double Rz)
        {
            // Three cases: 360 or more loses one 360 (720 gives 360); negatives become their
            // absolute value (-30 gives 30); values in [0, 360) become 360 minus the value (30
            // gives 330, 0 gives 360).
            if (Rz >= 360)
                Rz = Rz - 360;
            else if (Rz < 0)
                Rz = Math.Abs(Rz);
            else
            {
                Rz = Rz - 360;
                Rz = Math.Abs(Rz);
            }
        }

        /// <summary>
        /// WS坐标到Wafer坐标的旋转角度
        /// </summary>
        public static void WSRzToWaferRz(ref double Rz)
        {
            // Positive angles become 360 minus the angle and the rest are negated: 30 gives 330,
            // -30 gives 30 and 0 gives 0; inputs in (-360, 0] from StdRz0ToN360 end in [0, 360).
            if (Rz > 0)
                Rz = 360 - Rz;
            else
                Rz = -Rz;
        }
        #endregion
        #region CCD图像质量分析
        /// <summary>
        /// 得到图像灰度数据后，将边缘亮像素均值去掉，防止干扰统计结果
        /// </summary>
        /// <param name="data"></param>
        /// <param name="Avg"></param>
        public static void FilterAndAvg(double[] data, ref double Avg)
        {
            double sum = 0;
            // Reading data[0] first makes an empty array throw here, before the try block.
            double max = data[0];
            double min = data[0];
            for (int i = 0; i < data.Length; i++)
            {
                sum += data[i];
                if (max < data[i])
                    max = data[i];
                if (min > data[i])
                    min = data[i];
            }
            try
            {
                // One smallest and one largest value are left out of the mean; e.g. {1, 2, 3, 10}
                // gives (16 − 1 − 10) / 2 = 2.5. The division is floating point and does not
                // throw, so two values give NaN, and one value x gives (x − 2x) / −1 = x.
                Avg = (sum - min - max) / (data.Length - 2);
            }
            catch (Exception)
            {
            }

        }
        #endregion

        #region 多重曲线拟合
        /// <summary>
        /// 多重曲线拟合
        /// </summary>
        /// <param name="arrX"></param>
        /// <param name="arrY"></param>
        /// <param name="length"></param>
        /// <param name="dimension"></param>
        /// <returns></returns>
        public static double[] MultiLine(double[] arrX, double[] arrY, int length, int dimension)
        {
            //线性方程组的系数和结果存储在一个double[,]型的变量里
            //该函数的功能就是构建该矩阵，并计算
            int ret = dimension + 1;
            // The normal equations for a polynomial of the given degree form a (degree + 1) by
            // (degree + 2) augmented matrix: entry [i, j] is the sum of x^(i + j), and the last
            // column holds the sum of x^i · y over the first length points.
            double[,] Guass = new double[ret, ret + 1];

            for (int i = 0; i < ret; i++)
            {
                int j;
                for (j = 0; j < ret; j++)
                {
                    Guass[i, j] = SumArr(arrX, j + i, length);//系数矩阵赋值
                }
                // After the loop j equals ret, so this writes the right-hand column.
                Guass[i, j] = SumArr(arrX, i, arrY, 1, length);
            }
            // Coefficients come back lowest power first; e.g. points (0, 1), (1, 3), (2, 5) with
            // degree 1 give rows [3, 3 | 9] and [3, 5 | 13] and the result {1, 2}, that is y = 1 +
            // 2x.
            return ComputGauss(Guass, ret);
        }
        #endregion

        public static double[] Gauss(double[,] matrix)
        {
            if (matrix == null) throw new ArgumentNullException("matrix");

            int cols = matrix.GetLength(1);
            // A matrix holding only the right-hand column has no unknowns and returns null.
            if (cols <= 1) return null;

            int rows = matrix.GetLength(0);
            // Fewer equations than unknowns return an empty array, the same signal used below for
            // infinitely many solutions; null signals none.
            if (rows < cols - 1) return new double[0];

            //高斯消元法，消成三角形
            // One pivot per unknown, also when there are more rows than unknowns.
            for (int i = 0; i < rows - 1 && i < cols - 1; i++)
            {
                // Pivoting swaps in the row with the largest entry in column i and divides it by
                // that entry, so the pivot becomes 1 when it is nonzero.
                GaussPivoting(matrix, i, rows, cols);// 行交换，选择主元

                for (int j = i + 1; j < rows; j++)
                {
                    if (matrix[j, i] == 0) continue;// 已经消过了

                    // Row j is scaled by factor and subtracted from the pivot row, which zeroes
                    // column i: e.g. pivot row [1, 2 | 3] and row [2, 5 | 8] give factor 0.5 and
                    // the new row [0, −0.5 | −1].
                    double factor = matrix[i, i] / matrix[j, i];

                    for (int c = i; c < cols - 1; c++)
                    {
                        matrix[j, c] = matrix[i, c] - matrix[j, c] * factor;
                    }

                    // The right-hand column is updated separately because the loop above stops
                    // before it.
                    matrix[j, cols - 1] = matrix[i, cols - 1] - matrix[j, cols - 1] * factor;
                }
            }

            int num_of_solution = 0;
            int num_of_not0row = 0;
            for (int row = 0; row < rows; row++)
            {
                bool is_row_all0 = true;

                // Scanning starts at the diagonal since elimination has cleared the columns to its
                // left; rows past the last unknown have no columns to scan and count as all zero.
                for (int col = row; col < cols - 1; col++)
                {
                    if (matrix[row, col] != 0)
                    {
                        is_row_all0 = false;
                        break;
                    }
                }

                if (!is_row_all0) num_of_not0row++;
                if (is_row_all0 && matrix[row, cols - 1] == 0) continue;
                // A row counts towards num_of_solution unless it is entirely zero, so an all-zero
                // coefficient row with a nonzero right side (0 = c) pushes that count above
                // num_of_not0row.
                num_of_solution++;
            }

            // That mismatch marks an inconsistent system and returns null; fewer nonzero rows than
            // unknowns leave an unknown free, and an empty array is returned.
            if (num_of_not0row < num_of_solution) return null;// 无解
            if (num_of_not0row < cols - 1) return new double[0];// 无穷解

            double[] result = new double[cols - 1];
            // Back substitution starts at the last unknown; rows past it are all zero here.
            for (int r = cols - 2; r >= 0; r--)
            {
                // Back substitution uses the already solved later unknowns; each result is rounded
                // to 3 decimals, and a zero diagonal gives 0.
                double temp = matrix[r, cols - 1];
                for (int c = r + 1; c < cols - 1; c++)
                {
                    temp -= matrix[r, c] * result[c];
                }

                result[r] = matrix[r, r] != 0 ? Math.Round(temp / matrix[r, r], 3) : 0;
            }

            return result;
        }

        #region Gauss Method
        /// <summary>
        /// 对arr中的前length个数求n次方和：x1^n+x2^n+x3^n...,注意,n=0时x^0=1;x=0,n=0时x^0也取1
        /// </summary>
        /// <param name="arr"></param>
        /// <param name="n"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private static double SumArr(double[] arr, int n, int length)
        {
            double ret = 0.0f;
            // Example arr {1, 2, 3} with n 2 gives 1 + 4 + 9 = 14; with n 0 each element adds 1,
            // so the sum equals length.
            for (int i = 0; i < length; i++)
            {
                //x=0,n=0时x^0取1
                if (arr[i] != 0 || n != 0) ret += Math.Pow(arr[i], n);
                else { ret += 1; }

            }
            return ret;
        }
        /// <summary>
        /// (1,arr2[0])+..前length个数(arr1[i]^n1*arr2[i]^n2)之和
        /// </summary>
        /// <param name="arr1"></param>
        /// <param name="n1"></param>
        /// <param name="arr2"></param>
        /// <param name="n2"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        private static double SumArr(double[] arr1, int n1, double[] arr2, int n2, int length)
        {
            // Example arr1 {1, 2} with n1 1 and arr2 {3, 4} with n2 1 gives 3 + 8 = 11.
            double ret = 0.0f;
            for (int i = 0; i < length; i++)
            {
                //x=0,n=0时x^0取1 (Math.Pow(0, 0) is 1 for each factor)
                ret += Math.Pow(arr1[i], n1) * Math.Pow(arr2[i], n2);
            }
            return ret;
        }

        /// <summary>
        /// 高斯消元法解方程，具体算法请查看任何一本线性代数教程
        /// </summary>
        /// <param name="Guass"></param>
        /// <param name="n"></param>
        /// <returns></returns>
        private static double[] ComputGauss(double[,] Guass, int n)
        {
            int i, j;
            int k, m;
            double temp;
            double max;
            double[] x = new double[n];//Gauss_p:Guass矩阵的列数

            // x starts at zero, and this is what is returned if a column has no nonzero pivot.
            for (i = 0; i < n; x[i] = 0.0, i++) ;

            // 把增广矩阵化为上三角矩阵
            for (j = 0; j < n; j++)//对角线
            {
                max = 0;
                k = j;//当前列的第j个数


                // 以第k行为基准，向下寻找这一列中绝对值最大的数
                for (i = j; i < n; i++)
                {
                    // Partial pivoting: the row with the largest absolute value in column j, from
                    // row j down, becomes the pivot row, which limits the growth of rounding
                    // errors.
                    if (Math.Abs(Guass[i, j]) > max)
                    {
                        max = Math.Abs(Guass[i, j]);
                        k = i;
                    }
                }

                // 若最大值不是当前值，行交换
                if (k != j)
                {
                    // Swapping from column j is enough, since both rows are already zero to the
                    // left of j.
                    for (m = j; m < n + 1; m++)
                    {
                        // 交换两行中第3个数至2n个数
                        temp = Guass[j, m];
                        Guass[j, m] = Guass[k, m];
                        Guass[k, m] = temp;
                    }
                }

                // A zero pivot column means the system is singular, and the solution stays all
                // zero.
                if (0 == max)
                {
                    // "此线性方程为病态的,返回float(0)
                    return x;
                }
                for (i = j + 1; i < n; i++)
                {
                    // temp holds the original multiplier entry, because the first pass of the m
                    // loop sets Guass[i, j] to zero; the pivot Guass[j, j] does not change within
                    // the loop.
                    temp = Guass[i, j];
                    for (m = j; m < n + 1; m++)
                    {
                        Guass[i, m] = Guass[i, m] - Guass[j, m] * temp / Guass[j, j];
                    }
                }
            }

            // 解方程
            for (i = n - 1; i >= 0; i--)
            {
                temp = 0.0f;
                for (j = i + 1; j < n; j++)
                {
                    temp = temp + Guass[i, j] * x[j];
                }
                // Back substitution runs from the last unknown up, each x[i] using the later
                // unknowns already solved.
                x[i] = (Guass[i, n] - temp) / Guass[i, i];
            }

            return x;
        }

        /// <summary>
        /// 选主元并进行行交换，然后将第i行归一化
        /// </summary>
        /// <param name="matrix">矩阵</param>
        /// <param name="i">列</param>
        /// <param name="rows">矩阵的行数</param>
        /// <param name="cols">矩阵的列数</param>
        public static void GaussPivoting(double[,] matrix, int i, int rows, int cols)
        {
            int maxIdx = i;

            // 查找当前列，除第i行外，最大的行
            for (int r = i + 1; r < rows; r++)
            {
                // The strict comparison keeps the earliest row on ties.
                if (Math.Abs(matrix[r, i]) > Math.Abs(matrix[maxIdx, i])) maxIdx = r;// 记录最大行
            }

            // 行交换
            if (maxIdx != i)
            {
                double temp = 0.0;
                // The whole row, right-hand column included, is swapped.
                for (int col = 0; col < cols; col++)
                {
                    // 第i行与最大行交换
                    temp = matrix[i, col];
                    matrix[i, col] = matrix[maxIdx, col];
                    matrix[maxIdx, col] = temp;
                }
            }

            // The pivot is saved before the loop because the first division sets matrix[i, i] to
            // 1; columns left of i are zero and are skipped, and a zero pivot leaves the row
            // unscaled.
            double dev = matrix[i, i];
            // 第i行各列，除以dev
            if (dev != 0)
            {
                // j表示的当前行的第几列，j=i指的是当前行的第i列（对角线的数字）
                for (int j = i; j < cols; j++)
                {
                    // The ref local writes the quotient straight into the array element.
                    ref double value = ref matrix[i, j];
                    value = value / dev;
                }
            }
        }
        #endregion
        /// <summary>
        /// 弧度转换为角度值
        /// </summary>
        public static double RadianOppositeToAngle(double rad)
        {
            // Example: π / 2 gives 90, folded to -270; 0 stays 0.
            double angle = rad * 180 / Math.PI;
            StdRz0ToN360(ref angle);
            return angle;//从-360～0度范围
        }

        /// <summary>
        /// 角度转弧度值
        /// </summary>
        public static double AngleOppositeToRadian(double angle)
        {
            // No normalisation is applied: 180 gives π and 540 gives 3π.
            return angle / 180 * Math.PI;
        }
    }
}
