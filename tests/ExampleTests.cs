/*
 * Runs the Example program under mono as a child process and feeds it a scripted session on
 * standard input. It then checks the console output for the responses and StageMetrology
 * notifications that the connect, read, measure and abort steps should produce.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

public class ExampleTests
{
    /// <summary>
    /// The README's session.
    /// </summary>
    private const string Session = @"set D3008=23100 D100=42
OmronPLC.ConnectServer
OmronPLC.ReadSensor dbAdress=D100 datatype=Int
StageMetrology.Start RepeatibilitySelect=true WaferMappingSelect=false Axis=2 Cycles=1 MovePara=[[2,0.0,2.0,1.0]]
StageMetrology.Start RepeatibilitySelect=false WaferMappingSelect=true Axis=2 Cycles=1 MovePara=[[2,0.0,1.0,1.0,60.0,0.0,0.0,0.0,0.0,10.0]] &
sleep 500
StageMetrology.Abort
quit
";

    [Fact]
    public void TheSessionConnectsReadsMeasuresAndAborts()
    {
        var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe") + "\"")
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true
        };
        // MONO_IOMAP=all lets mono map the program's backslash, case-insensitive paths onto the
        // Unix file system.
        start.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (Process example = Process.Start(start))
        {
            example.StandardInput.Write(Session);
            // Closing input ends the session, so ReadToEnd can finish. Output is read fully before
            // WaitForExit so the child cannot stall on a full output pipe.
            example.StandardInput.Close();
            string[] lines = example.StandardOutput.ReadToEnd().Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            Assert.True(example.WaitForExit(60000));
            Assert.Equal(0, example.ExitCode);

            Assert.Contains("Response OmronPLC.ConnectServer OK ", lines);
            Assert.Contains("Response OmronPLC.ReadSensor OK  ReadSensor=42", lines);
            // The session starts twice, yet exactly one Accepted response is printed.
            Assert.Single(lines, "Response StageMetrology.Start Accepted ");
            Assert.Contains(lines, l => l.StartsWith("StageMetrology OperateCompleted ZDocumentName=") && l.Contains("mZAxis_"));
            Assert.Contains(lines, l => l.StartsWith("StageMetrology OperateCompleted MappingDocumentName=") && l.Contains("WaferMapping_"));
            // The count is a range rather than a fixed number, because the abort after the 500 ms
            // sleep cuts the mapping short at a point that varies.
            Assert.InRange(lines.Count(l => l.StartsWith("StageMetrology OperateCompleted MappingProgressValue=") && !l.EndsWith("=0")), 1, 28);
        }
    }
}
