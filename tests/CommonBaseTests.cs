/*
 * Checks the shared helpers of the common base library against hand-worked values: MathLib's
 * statistics, circle, equation-solving and pixel conversions, image saving with a light-spot
 * overlay, dated result paths, directory, XML and deep-copy helpers, exception and result
 * messages, progress-bar geometry, the hardware-list readers, and machine constants held in
 * configuration. Configuration values are written through Host.Set, so the helpers that read
 * configuration see what each test writes. The image and path tests write into the result and
 * image folders and into temp folders.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Cimetrix.CimControlFramework.Data;
using TALTALOR.Common.Base;
using TALTALOR.Common.Base.Messages;
using TALTALOR.Common.Recipes;
using Xunit;

public class CommonBaseTests
{
    [Fact]
    public void StatisticalResults()
    {
        double max = 0, min = 0, average = 0, stdDev = 0, range = 0, uniformity = 0, stdPercent = 0;
        // For {9, 11}: max 11, min 9, average 10, range 2. A stdDev of 1 is the population form,
        // dividing by n; the sample form would give about 1.414. uniformity and stdPercent are
        // both 10, which is what stdDev / average × 100 gives here.
        MathLib.GetStatisticalResults(new List<double> { 9, 11 }, ref max, ref min, ref average, ref stdDev, ref range, ref uniformity, ref stdPercent);
        Assert.Equal(new[] { 11.0, 9, 10, 1, 2, 10, 10 }, new[] { max, min, average, stdDev, range, uniformity, stdPercent });

        // An empty list leaves every ref value as it was, so max still holds 11 from the call
        // before.
        MathLib.GetStatisticalResults(new List<double>(), ref max, ref min, ref average, ref stdDev, ref range, ref uniformity, ref stdPercent);
        Assert.Equal(11, max);
        // A zero mean gives 0 for both percentages instead of an infinite or NaN value.
        MathLib.GetStatisticalResults(new List<double> { -1, 1 }, ref max, ref min, ref average, ref stdDev, ref range, ref uniformity, ref stdPercent);
        Assert.Equal(new[] { 0.0, 0 }, new[] { uniformity, stdPercent });
    }

    [Fact]
    public void CircleCenterAndGauss()
    {
        double x = -1, y = -1;
        // (3,2), (2,3) and (1,2) all lie at distance 1 from (2,2), which is the centre returned.
        MathLib.CalcCircleCenter(3, 2, 2, 3, 1, 2, ref x, ref y);
        Assert.Equal(new[] { 2.0, 2 }, new[] { x, y });
        // Collinear points have no circle; the outputs are set to 0,0 rather than keeping the
        // earlier 2,2.
        MathLib.CalcCircleCenter(1, 1, 2, 2, 3, 3, ref x, ref y);
        Assert.Equal(new[] { 0.0, 0 }, new[] { x, y });

        // Gauss takes augmented rows [a, b, c] for a·x + b·y = c. Here 2x + y = 5 and x − y = 1
        // give x = 2 and y = 1.
        Assert.Equal(new[] { 2.0, 1 }, MathLib.Gauss(new double[,] { { 2, 1, 5 }, { 1, -1, 1 } }));
        // Contradictory parallel equations (x + y = 2 and x + y = 3) give null. Dependent ones,
        // where the second row is twice the first, give an empty array instead.
        Assert.Null(MathLib.Gauss(new double[,] { { 1, 1, 2 }, { 1, 1, 3 } }));
        Assert.Empty(MathLib.Gauss(new double[,] { { 1, 1, 2 }, { 2, 2, 4 } }));
        // Five equations in two unknowns, all satisfied by x = 1 and y = 2, are accepted and
        // solved exactly.
        Assert.Equal(new[] { 1.0, 2 }, MathLib.Gauss(new double[,] { { 1, 0, 1 }, { 0, 1, 2 }, { 1, 1, 3 }, { 1, -1, -1 }, { 2, 1, 4 } }));
        // The points (0,5), (1,7) and (2,9) lie on y = 5 + 2x. The result lists the intercept 5
        // before the slope 2.
        Assert.Equal(new[] { 5.0, 2 }, MathLib.MultiLine(new double[] { 0, 1, 2 }, new double[] { 5, 7, 9 }, 3, 1));

        // Radius 10 at −30 degrees gives x = 10·cos 30° = 8.660254 and y = 10·sin(−30°) = −5, so
        // the angle is taken in degrees.
        MathLib.WSCordPolarToWSCartesian(10, -30, ref x, ref y);
        Assert.Equal(new[] { 8.660254, -5 }, new[] { Math.Round(x, 6), Math.Round(y, 6) });

        Host.Set("ECS.FocusSensor.FocusPlane", 0.5);
        Host.Set("ECS.FocusSensor.IncidentDirection", "+X");
        Host.Set("ECS.FocusSensor.IncidentAngle", 60);
        // Z 0.501 against the focus plane 0.5 is an offset of 0.001. Multiplied by tan 60° that is
        // 0.0017320508, returned scaled by 1000 as 1.732051. It all falls on x because the
        // incidence direction is +X, so y stays 0.
        MathLib.SESpotPositionCompByFSZ(0.501, ref x, ref y);
        Assert.Equal(new[] { 1.732051, 0 }, new[] { Math.Round(x, 6), Math.Round(y, 6) });
    }

    [Fact]
    public void SaveImgDrawsTheLightSpotOnlyWhenConfigured()
    {
        // The saved image is looked up below under lot L1 and wafer W1, the values put in the data
        // map here. A spot centred at (16,16) and 20 wide has its left edge at x = 6, the pixel
        // that edge reads.
        Global.DVMap["LotID"] = new DataVariable("Process", "LotID", DataType.String, "Lot") { Value = "L1" };
        Global.DVMap["WaferID"] = new DataVariable("Process", "WaferID", DataType.String, "Wafer") { Value = "W1" };
        CCDInfo ccd = Global.ComponentsConfig.MetroUnitA.CCD;
        ccd.LightSpotX = ccd.LightSpotY = 16;
        ccd.LightSpotWidth = ccd.LightSpotHeight = 20;
        // The image is read where the code writes it: Bitmap.Save and the Bitmap constructor take
        // the path as it is, without MONO_IOMAP's mapping of backslashes.
        Func<string, Color> edge = name =>
        {
            Bitmap image = null;
            // Opening the bitmap is retried until the file exists and opens, for up to
            // Host.WaitFor's ten seconds.
            Host.WaitFor(() =>
            {
                try
                {
                    image = new Bitmap(PathHandler.GetImagePath("R", "L1", "W1", name));
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            });
            using (image)
            {
                return image.GetPixel(6, 16);
            }
        };
        string plain = Guid.NewGuid() + ".png";
        string spot = Guid.NewGuid() + ".png";
        Host.Set("ECS.Alignment.AddLightSpotToImage", false);
        // An all-zero 32×32 byte buffer saves as a black image. Without the overlay the edge pixel
        // stays black; with AddLightSpotToImage true it is red.
        ImageHandle.SaveImg(plain, "R", new byte[32 * 32], 32, 32, false);
        Assert.Equal(Color.Black.ToArgb(), edge(plain).ToArgb());
        Host.Set("ECS.Alignment.AddLightSpotToImage", true);
        ImageHandle.SaveImg(spot, "R", new byte[32 * 32], 32, 32, false);
        Assert.Equal(Color.Red.ToArgb(), edge(spot).ToArgb());

        var above = new Bitmap(32, 32);
        // A spot centred at y = 10 with height 40 runs past the top edge (10 − 20 = −10). Pixel
        // (6,10) stays fully transparent (ARGB 0), so such a spot is not drawn at all.
        ImageHandle.SetLightSpotToImage(16, 10, 20, 40, ref above);
        Assert.Equal(0, above.GetPixel(6, 10).ToArgb());
    }

    [Fact]
    public void GetBase64FromImageReencodesAsBmp()
    {
        string png = Path.GetTempFileName();
        using (var image = new Bitmap(2, 1))
        {
            image.SetPixel(1, 0, Color.Blue);
            image.Save(png, ImageFormat.Png);
        }
        // A PNG file comes back as Base64 of BMP data: the "BM" signature is checked, and the blue
        // pixel at (1,0) survives the re-encoding.
        byte[] bmp = Convert.FromBase64String(new GetImage().GetBase64FromImage(png));
        Assert.Equal("BM", ((char)bmp[0]).ToString() + (char)bmp[1]);
        using (var image = new Bitmap(new MemoryStream(bmp)))
        {
            Assert.Equal(Color.Blue.ToArgb(), image.GetPixel(1, 0).ToArgb());
        }
        // Assert.Throws matches the exact type, so a missing file must raise a plain Exception,
        // not a subclass.
        Assert.Throws<Exception>(() => new GetImage().GetBase64FromImage(png + ".missing"));

        var white = new Bitmap(2, 1);
        white.SetPixel(0, 0, Color.White);
        white.SetPixel(1, 0, Color.White);
        // Converted to 8 bits per pixel, the two white pixels come out as 255 each in the byte
        // stream.
        Assert.Equal(new byte[] { 255, 255 }, MathLib.GetByteStreamFromBitmap(2, 1, 1, MathLib.Bit32To8(white)));

        Bitmap argb = null;
        IntPtr pixels = IntPtr.Zero;
        // The 16 bytes are 2×2 pixels of 4 bytes each. The first three (0,0,0,255) are opaque
        // black; the last (255,0,0,255) reads as blue, so the byte order is blue, green, red,
        // alpha.
        MathLib.ByteToBitMap32(new byte[] { 0, 0, 0, 255, 0, 0, 0, 255, 0, 0, 0, 255, 255, 0, 0, 255 }, 2, 2, ref argb, ref pixels);
        Assert.Equal(Color.Blue.ToArgb(), argb.GetPixel(1, 1).ToArgb());
    }

    [Fact]
    public void PathHandlerBuildsDatedFoldersAndCutsLongNames()
    {
        string day = DateTime.Now.ToString(Global.DateStringFormatToDay);
        string film = PathHandler.GetTestResultPath("R", "L", "r.csv", PathHandler.RecipeTypePathEnum.Film);
        // Film results go under FilmResult\<today>\ with the given file name, and the day folder
        // is created. A null name under Bow becomes "UnknownName".
        Assert.Equal(Global.TestResultDirectory + "FilmResult\\" + day + "\\r.csv", film);
        Assert.True(Directory.Exists(Path.GetDirectoryName(film)));
        Assert.EndsWith("BOW\\" + day + "\\UnknownName", PathHandler.GetTestResultPath("R", "L", null, PathHandler.RecipeTypePathEnum.Bow));

        // A 300-character name is shortened so the whole path is 257 characters, and it keeps the
        // ".csv" ending.
        string cut = PathHandler.GetTestResultPath("R", "L", new string('n', 300) + ".csv", PathHandler.RecipeTypePathEnum.Stress);
        Assert.Equal(257, cut.Length);
        Assert.EndsWith("n.csv", cut);
        string head = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        // With the folder given explicitly and false as the last argument, GetSpectrumPath returns
        // head\s.txt and creates no folder.
        Assert.Equal(Path.Combine(head, "s.txt"), PathHandler.GetSpectrumPath("R", "L", "W", "s.txt", head, false));
        Assert.False(Directory.Exists(head));
        // The root directory is stripped, and the result keeps its leading backslash.
        Assert.Equal("\\Data\\x", PathHandler.GetReleativePath(Global.RootDirectory + "\\Data\\x"));
    }

    [Fact]
    public void DirectoryHelperDeletesTrees()
    {
        string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        Directory.CreateDirectory(Path.Combine(root, "a", "b"));
        File.WriteAllText(Path.Combine(root, "a", "f.txt"), "f");
        // DeleteDir removes a non-empty tree and returns true; called again on the now-missing
        // folder, it returns false.
        Assert.True(DirectoryHelper.DeleteDir(root));
        Assert.False(Directory.Exists(root));
        Assert.False(DirectoryHelper.DeleteDir(root));

        // RemoveLastChar drops "b", everything after it and the separator before it. A path
        // without "b" comes back unchanged.
        Assert.Equal("C:\\a", DirectoryHelper.RemoveLastChar("C:\\a\\b\\c", "b"));
        Assert.Equal("C:\\a", DirectoryHelper.RemoveLastChar("C:\\a", "b"));
        // "bc" is not treated as inside "b" despite the shared prefix, so the path climbs one
        // level.
        Assert.Equal("..\\bc\\f.txt", DirectoryHelper.GetRelativePath("C:\\a\\b", "C:\\a\\bc\\f.txt"));
    }

    [Fact]
    public void XmlHelperAndDeepCopyRoundTrip()
    {
        var point = new MeasurePoint { ProfileName = "oxide", CordX = 2.5 };
        MeasurePoint copy = XMLHelper.Deserialization<MeasurePoint>(XMLHelper.Serialization(point));
        Assert.Equal("oxide", copy.ProfileName);
        byte[] xml = XMLHelper.Serialization("oxide");
        // The serialized bytes end at the closing '>', with no trailing newline or terminator.
        Assert.Equal((byte)'>', xml[xml.Length - 1]);
        Assert.Equal(2.5, ((MeasurePoint)XMLHelper.Deserialization(typeof(MeasurePoint), XMLHelper.Serialization(typeof(MeasurePoint), point))).CordX);
        // Bytes that are not XML deserialize to null rather than throwing; a dictionary serializes
        // to an empty array.
        Assert.Null(XMLHelper.Deserialization<MeasurePoint>(new byte[] { 1, 2 }));
        Assert.Empty(XMLHelper.Serialization(new Dictionary<string, string>()));

        MeasurePoint deep = DeepCopy.DeepCopyObject(point);
        // DeepCopyObject returns a separate object carrying the same values.
        Assert.NotSame(point, deep);
        Assert.Equal("oxide", deep.ProfileName);
    }

    [Fact]
    public void MessagesOfExceptionsAndResults()
    {
        Exception error;
        try
        {
            throw new InvalidOperationException("outer", new ArgumentException("inner"));
        }
        catch (Exception e)
        {
            error = e;
        }
        // AllMessage puts each message of the inner-exception chain on its own line, outer first,
        // followed by stack-trace text that names the throwing method.
        string[] lines = error.AllMessage().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
        Assert.Equal(new[] { "outer", "inner" }, new[] { lines[0], lines[1] });
        Assert.Contains("MessagesOfExceptionsAndResults", lines[2]);

        var result = new SinglePointResultMessage();
        result.ResultForUI.Add(new SinglePointResultForUI { Name = "Thickness1", Value = "12.5" });
        // Names are matched case-sensitively. No match, including an empty name, gives "0".
        Assert.Equal("12.5", result.GetValueWithParamName("Thickness1"));
        Assert.Equal("0", result.GetValueWithParamName("thickness1"));
        Assert.Equal("0", result.GetValueWithParamName(""));
    }

    [Fact]
    public void ProgressBarGeometry()
    {
        var model = new ProgressBarDataModel { CanvasSize = 100, EclipseSize = 10 };
        // From CanvasSize 100 and EclipseSize 10: ViewBoxSize 90 = 100 − 10, EclipseLeftLength 50
        // = 100 / 2, and R 45 = 90 / 2.
        Assert.Equal(new[] { 90.0, 50, 45 }, new[] { model.ViewBoxSize, model.EclipseLeftLength, model.R });
    }

    [Fact]
    public void ComponentInfoReadsTheHardwareList()
    {
        var hardware = new HardWare { Name = "cam", Model = "M1" };
        hardware.Params["Exposure"] = "5";
        var component = new Component { Name = "CCD" };
        component.Products.Add(new Product { ClassReal = "Real", ClassSim = "Sim", HardWares = { hardware } });
        var unit = new MetroUnit { Type = "A", LaserSwepper = true, PinHole = false, Components = { component } };
        var list = new ComponetList { MetroUnits = { unit } };

        var info = new CCDInfo();
        // "ccd" finds the component named "CCD", so the component name is matched regardless of
        // case. The values come from the first hardware entry, its product and its metro unit.
        info.GetMessageFromXML(list, list.MetroUnitA, "ccd");
        Assert.True(info.Exist);
        Assert.Equal(new[] { "cam", "Real", "Sim", "A", "5" }, new[] { info.Name, info.ClassReal, info.ClassSim, info.Type, info.GetParameter("Exposure") });
        Assert.True(info.LaserSweeperUse);
        Assert.False(info.PinHole);

        list.Components.Add(component);
        // Unit B was never added; once the component is also in the top-level list it is still
        // found, with an empty Type. A name absent from both lists gives Exist false.
        info.GetMessageFromXML(list, list.MetroUnitB, "CCD");
        Assert.True(info.Exist);
        Assert.Equal("", info.Type);
        info.GetMessageFromXML(list, list.MetroUnitB, "SE");
        Assert.False(info.Exist);
    }

    [Fact]
    public void MachineConstantsAreConfigurationParameters()
    {
        var constant = new MachineConstant { FullPath = "ECS.WS.Test.Limit" };
        // SetValue writes the configuration entry at FullPath. GetNewValue rereads that entry and
        // also updates Value.
        constant.SetValue("5");
        Assert.Equal("5", Host.Config("ECS.WS.Test.Limit"));
        Host.Set("ECS.WS.Test.Limit", "7");
        Assert.Equal("7", constant.GetNewValue());
        Assert.Equal("7", constant.Value);

        var axis = new AxisControlParam("Normal_Mode") { ACC = 3 };
        Host.Set("ECS.WS.EFILM200FUStageMCEFILM200FUStageMC.move_params.mv_params_Normal_Mode.X.VEL", 12.5);
        Host.Set("ECS.WS.EFILM200FUStageMCEFILM200FUStageMC.ctrl_params_Normal_Mode.ws_enc_X.SLVKPIF", 0.25);
        // VEL comes from the move_params path and SLVKPIF from the ctrl_params path for the mode
        // and axis. ACC, which has no configuration value set here, stays at the 3 given.
        axis.GetParameterFromMC("X");
        Assert.Equal(new[] { 12.5, 3, 0.25 }, new[] { axis.VEL, axis.ACC, axis.SLVKPIF });
    }
}
