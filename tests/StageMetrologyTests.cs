/*
 * Drives stage metrology runs through the test Host. Each test builds a StageMetrology over a
 * wafer stage and posts Start with name and value pairs for a Z repeatability run or a wafer
 * mapping run. It then checks the progress events, CSV reports and published values that result.
 * Helpers build the Start arguments, read report rows and capture the Host's event lines from the
 * console. Some state is shared across tests, such as the model GEM variable, the config folder
 * and the static stress-mapping lists, and the tests restore or clear parts of it.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Cimetrix.CimControlFramework.FactoryAutomation;
using Cimetrix.CimControlFramework.Notifications;
using TALTALOR.Common.Equipment;
using TALTALOR.Logical.AL;
using TALTALOR.Metrology.AF;
using TALTALOR.Metrology.WS;
using TALTALOR.PeripheralProxy;
using Xunit;

public class StageMetrologyTests
{
    /// <summary>
    /// The code appends its folders to this as it is; under the test host it lacks a trailing slash.
    /// </summary>
    private static readonly string BaseDirectory = AppDomain.CurrentDomain.BaseDirectory;

    /// <summary>
    /// Sets the model variable to the one that measures, a focus plane of 0.5 and an intensity of
    /// 7, so report FsPos reads SetPos minus 0.5 and every measured row carries intensity 7. It
    /// then creates the data folder and builds and initializes the metrology over the given stage
    /// or a new one.
    /// </summary>
    private static StageMetrology NewStage(string name, BaseWaferStage stage = null)
    {
        CimConnectServices.Instance.SetGemVariable("MDLN", "EFILM300FU");
        Host.Set("ECS.FocusSensor.FocusPlane", 0.5);
        Host.Set("SE.Intensity", 7);
        Directory.CreateDirectory(BaseDirectory + "Data/WSMetrologyData/");
        stage = stage ?? new BaseWaferStage(name + "Stage");
        var metrology = new StageMetrology(name, stage, new Alignment(), new AutoFocus(name + "AF", stage),
            new FocusSensorProxy(name + "FS", stage), new BaseSE(name + "SE"));
        metrology.Initialize().WaitForCompletion();
        return metrology;
    }

    private static object[] Repeatability(int cycles, double start, double end, double step)
    {
        // MovePara holds one row per axis as {axis, start, end, step}, so 0 to 2 by 1 visits 0, 1
        // and 2 in each cycle.
        return new object[] { "RepeatibilitySelect", true, "WaferMappingSelect", false, "Axis", 2, "Cycles", cycles,
            "MovePara", new object[] { new object[] { 2, start, end, step } } };
    }

    /// <summary>
    /// A wafer of diameter 20 with die size 5 and centre exclusion 1: 12 points.
    /// </summary>
    private static object[] Mapping(bool selectImport, int cycles = 1, double dieSize = 5.0)
    {
        return new object[] { "RepeatibilitySelect", false, "WaferMappingSelect", true, "SelectImportSelect", selectImport,
            "SelectSecImportSelect", false, "Axis", 2, "Cycles", cycles,
            "MovePara", new object[] { new object[] { 2, 0.0, 1.0, 1.0, 20.0, 0.0, 1.0, 0.0, 0.0, dieSize } } };
    }

    /// <summary>
    /// The numeric rows of the report, from line skip on.
    /// </summary>
    private static double[][] Rows(string owner, string documentVariable, int skip)
    {
        // Rows stop at the first line that does not start with a digit, which drops the summary
        // lines after the points. Each value is parsed with the invariant culture.
        return File.ReadAllLines((string)Host.Value(owner, documentVariable)).Skip(skip).TakeWhile(l => char.IsDigit(l[0]))
            .Select(l => l.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToArray();
    }

    /// <summary>
    /// The lines of the events that the host writes while run runs.
    /// </summary>
    private static string[] Events(Action run)
    {
        // Console output is swapped for a synchronized writer so that lines written from other
        // threads while run executes are captured. The original writer is restored even when run
        // throws.
        TextWriter console = Console.Out;
        var events = new StringWriter();
        Console.SetOut(TextWriter.Synchronized(events));
        try
        {
            run();
        }
        finally
        {
            Console.SetOut(console);
        }
        return events.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.None);
    }

    private static double[] Published(string[] events, string owner, string variable)
    {
        // Keeps only lines of the form owner, OperateCompleted, then variable= and returns the
        // numbers after the equals sign in the order they were written.
        string prefix = owner + " OperateCompleted " + variable + "=";
        return events.Where(l => l.StartsWith(prefix)).Select(l => double.Parse(l.Substring(prefix.Length), CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>
    /// A mapping file over -20..20 with die size 10 (CRLF lines, as the import splits them).
    /// </summary>
    private static string WriteMapping(string path, Func<int, double> fsOfX)
    {
        // The 5 by 5 grid has x and y from -20 to 20 in steps of 10, and ZFsPos depends on x only
        // through fsOfX, so the file describes a tilt along x.
        var lines = new[] { "Diameter,400,DieSize,10,CenterShiftX,0,CenterShiftY,0,CenterExclusion,0,EdgeExclusion,0", "No,WaferX,WaferY,ZFsPos" }
            .Concat(from x in Enumerable.Range(-2, 5) from y in Enumerable.Range(-2, 5)
                    select string.Format(CultureInfo.InvariantCulture, "1,{0},{1},{2}", x * 10, y * 10, fsOfX(x * 10)));
        File.WriteAllText(path, string.Join("\r\n", lines) + "\r\n");
        return path;
    }

    [Fact]
    public void ZRepeatabilityOverTwoCyclesWritesItsReport()
    {
        NewStage("SmZ");
        string[] events = Events(() => Assert.Equal(ResponseCode.Accepted, Host.Post("SmZ", "Start", Repeatability(2, 0.0, 2.0, 1.0)).Code));
        // Two cycles of three points give six steps of 100/6 each, so progress rounds to 17, 33,
        // 50, 67, 83 and 100.
        Assert.Equal(new[] { 17.0, 33, 50, 67, 83, 100 }, Published(events, "SmZ", "ZProgressValue").Select(v => Math.Round(v)));

        string[] lines = File.ReadAllLines((string)Host.Value("SmZ", "ZDocumentName"));
        Assert.Equal("No,SetPos,ActPos,FsPos,Intensity", lines[0]);
        double[][] points = Rows("SmZ", "ZDocumentName", 1);
        // SetPos repeats 0, 1, 2 per cycle and FsPos sits 0.5 below it because of the focus plane
        // set in NewStage.
        Assert.Equal(new[] { 0.0, 1, 2, 0, 1, 2 }, points.Select(p => p[1]));
        Assert.Equal(new[] { -0.5, 0.5, 1.5, -0.5, 0.5, 1.5 }, points.Select(p => p[3]));
        Assert.All(points, p => Assert.Equal(7, p[4]));
        // After the header and six rows come four summary lines, all zero.
        Assert.Equal(new[] { "Average:,0", "Sigma:,0", "FsAverage:,0", "FsSigma:,0" }, lines.Skip(7));
        Assert.Equal(0.0, Host.Value("SmZ", "Z3Sigma"));

        // A start above the end runs downward through 2, 1 and 0, in three steps of 33, 67 and
        // 100.
        events = Events(() => Assert.Equal(ResponseCode.Accepted, Host.Post("SmZ", "Start", Repeatability(1, 2.0, 0.0, 1.0)).Code));
        Assert.Equal(new[] { 33.0, 67, 100 }, Published(events, "SmZ", "ZProgressValue").Select(v => Math.Round(v)));
        Assert.Equal(new[] { 2.0, 1, 0 }, Rows("SmZ", "ZDocumentName", 1).Select(p => p[1]));
        // With only three rows, the FsAverage and FsSigma lines start at index 6.
        Assert.Equal(new[] { "FsAverage:,0", "FsSigma:,0" }, File.ReadAllLines((string)Host.Value("SmZ", "ZDocumentName")).Skip(6));
    }

    [Fact]
    public void MappingVisitsThePointsInsideTheExclusions()
    {
        NewStage("SmMap");
        Assert.Equal(ResponseCode.Accepted, Host.Post("SmMap", "Start", Mapping(false)).Code);

        // Mapping reports have two header lines before the rows.
        double[][] rows = Rows("SmMap", "MappingDocumentName", 2);
        Assert.Equal(12, rows.Length);
        // Every visited point lies between the centre exclusion radius 1 and the wafer radius 10.
        // Column 6 holds the 0.5 focus plane and column 8 the intensity.
        Assert.All(rows, r => Assert.InRange(Math.Sqrt(r[1] * r[1] + r[2] * r[2]), 1, 10));
        Assert.All(rows, r => Assert.Equal(0.5, r[6], 10));
        Assert.All(rows, r => Assert.Equal(7, r[8]));
        // The published flag shows the mapping is no longer running once Start has answered.
        Assert.Equal(true, Host.Value("SmMap", "MappingMappingIsNotDoing"));
    }

    [Fact]
    public void AnImportedTiltIsFollowedByTheNextMappingThatSelectsIt()
    {
        NewStage("SmTilt");
        // The import answers with no response, and the file tilts ZFsPos by 0.01 per unit of x.
        Assert.Null(Host.Post("SmTilt", "MappingResultImport", "FileName", WriteMapping(Path.GetTempFileName(), x => 0.01 * x)));
        Assert.Equal(ResponseCode.Accepted, Host.Post("SmTilt", "Start", Mapping(true)).Code);

        // Selecting the import makes the report a compensated one.
        Assert.Contains("WaferMapping_Compensate", (string)Host.Value("SmTilt", "MappingDocumentName"));
        double[][] rows = Rows("SmTilt", "MappingDocumentName", 2);
        // Each row's column 6 differs from the first row's by 0.01 times the x difference, so the
        // imported tilt is followed. The next assert checks that x actually varies, so this check
        // is not trivially true.
        Assert.All(rows, r => Assert.Equal(0.01 * (r[1] - rows[0][1]), r[6] - rows[0][6], 9));
        Assert.Contains(rows, r => r[1] != rows[0][1]);

        // TestMappingResult writes a 101-line grid file under the document name, and one cell of
        // it is checked against 0.12.
        Host.Post("SmTilt", "TestMappingResult");
        string[] grid = File.ReadAllLines((string)Host.Value("SmTilt", "MappingDocumentName"));
        Assert.Equal(101, grid.Length);
        Assert.Equal(0.12, double.Parse(grid[50].Split(',')[54], CultureInfo.InvariantCulture), 9);
    }

    [Fact]
    public void PauseHoldsAMappingUntilResumeAndAbortEndsItEarly()
    {
        NewStage("SmPause");
        Func<double> progress = () => Convert.ToDouble(Host.Value("SmPause", "MappingProgressValue"));
        // Start blocks until the run ends, so it runs on a task while the test pauses and resumes
        // it.
        var run = Task.Run(() => Host.Post("SmPause", "Start", Mapping(false)));
        Host.WaitFor(() => progress() > 0);
        Host.Post("SmPause", "Pause");
        // While paused, two progress readings taken 600 ms apart after a 400 ms settle must match,
        // and Start must still be pending.
        Thread.Sleep(400);
        double held = progress();
        Thread.Sleep(600);
        Assert.Equal(held, progress());
        Assert.False(run.IsCompleted);
        Host.Post("SmPause", "Resume");
        Assert.Equal(ResponseCode.Accepted, run.Result.Code);
        // After Resume every row was measured and carries intensity 7.
        Assert.All(Rows("SmPause", "MappingDocumentName", 2), r => Assert.Equal(7, r[8]));

        Thread.Sleep(1000);
        run = Task.Run(() => Host.Post("SmPause", "Start", Mapping(false)));
        Host.WaitFor(() => progress() > 0);
        // An aborted run answers with the text Aborted, and its report mixes measured rows at
        // intensity 7 with rows left at 0.
        Host.Post("SmPause", "Abort");
        Assert.Equal("Aborted", run.Result.Text);
        double[][] rows = Rows("SmPause", "MappingDocumentName", 2);
        Assert.Contains(rows, r => r[8] == 7);
        Assert.Contains(rows, r => r[8] == 0);
    }

    [Fact]
    public void AbortEndsTheRemainingMappingCycles()
    {
        Host.Set("ECS.WS.SWAP_wafer.swap_r_pos", 50);
        var stage = new BaseWaferStage("SmCyclesStage");
        NewStage("SmCycles", stage);
        // The reciprocate flag set here must be cleared by the abort.
        stage.mIsMetrologyReciprocateRunning.Value = true;
        string[] events = Events(() =>
        {
            // Three cycles are requested, but the abort ends all of them: Start is rejected and
            // only one document name is published.
            var run = Task.Run(() => Host.Post("SmCycles", "Start", Mapping(false, 3)));
            Host.WaitFor(() => Convert.ToDouble(Host.Value("SmCycles", "MappingProgressValue")) > 0);
            Host.Post("SmCycles", "Abort");
            Assert.Equal(ResponseCode.Rejected, run.Result.Code);
        });
        Assert.Equal(false, stage.mIsMetrologyReciprocateRunning.Value);
        Assert.Single(events, l => l.StartsWith("SmCycles OperateCompleted MappingDocumentName="));
        Assert.Contains(Rows("SmCycles", "MappingDocumentName", 2), r => r[8] == 7);
        // The stage's Y position ends between -10 and 10.
        Assert.InRange((double)stage.mYActualPosition.Value, -10, 10);
    }

    [Fact]
    public void SetConfigureRejectionsAreAnsweredRejected()
    {
        var metrology = NewStage("SmReject");
        // Each of these Starts is rejected: a step of 0, a step of 1 larger than the range 0 to
        // 0.5, zero cycles, and a die size of 0.
        Assert.Equal(ResponseCode.Rejected, Host.Post("SmReject", "Start", Repeatability(1, 0.0, 2.0, 0.0)).Code);
        Assert.Equal(ResponseCode.Rejected, Host.Post("SmReject", "Start", Repeatability(1, 0.0, 0.5, 1.0)).Code);
        Assert.Equal(ResponseCode.Rejected, Host.Post("SmReject", "Start", Repeatability(0, 0.0, 2.0, 1.0)).Code);
        Assert.Equal(ResponseCode.Rejected, Host.Post("SmReject", "Start", Mapping(false, 1, 0.0)).Code);
        // Called directly, SetConfigure throws for a second argument of 0, 0.05 or 10.
        Assert.Throws<Exception>(() => metrology.SetConfigure(20, 0, 0, 0, 0, 0));
        Assert.Throws<Exception>(() => metrology.SetConfigure(20, 0.05, 0, 0, 0, 0));
        Assert.Throws<Exception>(() => metrology.SetConfigure(20, 10, 0, 0, 0, 0));
    }

    [Fact]
    public void OtherModelsMeasureNothing()
    {
        NewStage("SmModel");
        // Under another model, runs are accepted but produce no reports, and the finally block
        // restores the measuring model for the other tests.
        CimConnectServices.Instance.SetGemVariable("MDLN", "EFILM200FU");
        try
        {
            Assert.Equal(ResponseCode.Accepted, Host.Post("SmModel", "Start", Repeatability(1, 0.0, 2.0, 1.0)).Code);
            Assert.Equal(ResponseCode.Accepted, Host.Post("SmModel", "Start", Mapping(false)).Code);
            Assert.Null(Host.Value("SmModel", "ZDocumentName"));
            Assert.Null(Host.Value("SmModel", "MappingDocumentName"));
        }
        finally
        {
            CimConnectServices.Instance.SetGemVariable("MDLN", "EFILM300FU");
        }
    }

    [Fact]
    public void StartUpImportsReadTheConfigFolder()
    {
        var metrology = NewStage("SmStartUp");
        // The imports read fixed file names from the config folder under the base directory.
        string config = Directory.CreateDirectory(BaseDirectory + "config").FullName;
        WriteMapping(Path.Combine(config, "Mapping.csv"), x => 0.01 * x);
        WriteMapping(Path.Combine(config, "MappingSecond.csv"), x => 0.005 * x);
        // With null paths, the two mapping files in the config folder are read, and compensation
        // then raises z from 1 to 1.15 at this point.
        metrology.MappingConfigureImport(null, null);
        double z = 1;
        metrology.ZPolarCompensate(-10, -270, 0, 0, ref z);
        Assert.Equal(1.15, z, 9);

        // The stress file has five lines before its header row.
        var lines = new[] { "a", "b", "c", "d", "e", "No,StageR,StageRz,PointX,PointY,ZFS" }
            .Concat(new[] { "1,0,0,5,6,1", "2,1,0,7,8,3", "3,0,1,9,10,4", "4,2,3,11,12,14" });
        File.WriteAllText(Path.Combine(config, "StressMapping.csv"), string.Join("\r\n", lines));
        metrology.StressMappingConfigureImport();
        // The older stress import stores its result as a comma-ended string in the config value.
        Assert.Equal("1,2,3,", Host.Config("ECS.Metrology.Coe"));
        // The stress lists are static, so they are cleared before the newer import fills them with
        // the PointX, PointY and ZFS of each row in order.
        StageMetrology.stressmapping_x.Clear();
        StageMetrology.stressmapping_y.Clear();
        StageMetrology.stressmapping_zfs.Clear();
        metrology.StressNewMappingConfigureImport();
        Assert.Equal(new[] { 5.0, 7, 9, 11 }, StageMetrology.stressmapping_x);
        Assert.Equal(new[] { 6.0, 8, 10, 12 }, StageMetrology.stressmapping_y);
        Assert.Equal(new[] { 1.0, 3, 4, 14 }, StageMetrology.stressmapping_zfs);
    }

    [Fact]
    public void AMissingOrEmptyMappingFileLeavesCompensationOff()
    {
        var metrology = NewStage("SmNoMap");
        // A missing file leaves compensation off, so z stays at 1.
        metrology.MappingConfigureImport(BaseDirectory + "missing.csv", null);
        double z = 1;
        metrology.ZPolarCompensate(-10, -270, 0, 0, ref z);
        Assert.Equal(1, z);

        string empty = Path.GetTempFileName();
        // An empty file imported by command likewise leaves z unchanged.
        Assert.Null(Host.Post("SmNoMap", "MappingResultImport", "FileName", empty));
        metrology.ZPolarCompensate(-10, -270, 0, 0, ref z, false);
        Assert.Equal(1, z);
    }
}
