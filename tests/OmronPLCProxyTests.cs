/*
 * Exercises the PLC proxy against a simulated driver through the test Host, which creates proxies,
 * sets simulated word values, posts named commands and reads published values by owner and
 * variable name. The tests cover connecting on initialize, single reads, background polling with
 * scaling and warning, disconnect and reconnect, a driver type that cannot be resolved, a switch
 * of simulation mode, and a repeated shutdown. Each test gives its proxy a distinct name, and Host
 * values are looked up by that name.
 */
using Cimetrix.CimControlFramework.Notifications;
using TALTALOR.Common.Equipment;
using TALTALOR.PeripheralProxy;
using Xunit;

public class OmronPLCProxyTests
{
    [Fact]
    public void InitializationConnectsAndReadSensorReportsTheWord()
    {
        var plc = Host.NewPLC("PlcRead");
        Assert.Equal("Idle", Host.Value("PlcRead", "ModuleState"));
        Assert.True(((SimulatedOmronPLC)plc.PLCDriver).IsConnected);

        // The read is checked twice: the awaited command succeeds, and a posted ReadSensor then
        // answers with the word set here, 42, as text.
        Host.Set("D100", 42);
        Assert.True(plc.ReadSensor("D100", "Int").WaitForCompletion().Succeeded);
        Response response = Host.Post("PlcRead", "ReadSensor");
        Assert.Equal(ResponseCode.OK, response.Code);
        Assert.Equal("42", response.Data["ReadSensor"]);
    }

    [Fact]
    public void PollingPublishesScaledValuesAndWarnsOnlyPastTheWindow()
    {
        Host.Set("ECS.TempSensor.SetValue", 23.0);
        Host.Set("ECS.TempSensor.Warning", 1.0);
        // The raw words map to published values as the asserts below show: 23456, 24000 and 18500
        // divide by 1000 to 23.456, 24.0 and 18.5; 1234 divides by 100 to 12.34; 850 and 4000
        // divide by 10 to 85.0 and 400.0; and 300 stays 300.0.
        Host.Set("D3012", 23456);
        Host.Set("D3008", 24000);
        Host.Set("D3014", 18500);
        Host.Set("D3110", 300);
        Host.Set("D3054", 1234);
        Host.Set("D3118", 850);
        Host.Set("D3114", 4000);
        var tower = new BaseLightTower("PlcPollTower");
        // The two driver arguments take type names, and here both name the simulated driver.
        var plc = new OmronPLCProxy("PlcPoll", tower, Host.SimulatedPLC, Host.SimulatedPLC);
        plc.Initialize().WaitForCompletion();

        // Polling runs in the background after Initialize, so the test waits for the first
        // published value before reading the others.
        Host.WaitFor(() => Equals(Host.Value("PlcPoll", "TemperatureOfAirShowerFab"), 23.456));
        Assert.Equal(24.0, Host.Value("PlcPoll", "TemperatureOfAirShowerCtrl"));
        Assert.Equal(18.5, Host.Value("PlcPoll", "TemperatureOfWaterAirShowerOut"));
        Assert.Equal(300.0, Host.Value("PlcPoll", "PressureOfWaterFab"));
        Assert.Equal(12.34, Host.Value("PlcPoll", "FlowOfWaterFab"));
        // The stage vacuum and pressure values are published under the WaferStage owner, not under
        // the proxy.
        Assert.Equal(85.0, Host.Value("WaferStage", "FactoryVacuum"));
        Assert.Equal(400.0, Host.Value("WaferStage", "FactoryPressure"));
        Assert.False(tower.IsWarning);

        // At 24.001 the control temperature is 1.001 above the 23.0 set value, just past the 1.0
        // warning. At 24.0 it sat exactly at the warning and left the tower quiet.
        Host.Set("D3008", 24001);
        Host.WaitFor(() => tower.IsWarning);
        plc.Shutdown().WaitForCompletion();
    }

    [Fact]
    public void DisconnectServerMakesReadsFailNotConnected()
    {
        var plc = Host.NewPLC("PlcDisconnect");
        Assert.Equal(ResponseCode.OK, Host.Post("PlcDisconnect", "DisConnectSerVer").Code);
        Assert.Equal(false, Host.Value("PlcDisconnect", "IsConnected"));
        // While disconnected, a read fails with error code 2.
        Assert.Equal("2", plc.ReadSensor("D100", "Int").WaitForCompletion().ErrorCode);

        Assert.Equal(ResponseCode.OK, Host.Post("PlcDisconnect", "ConnectServer").Code);
        Assert.True(plc.ReadSensor("D100", "Int").WaitForCompletion().Succeeded);
    }

    [Fact]
    public void ADriverThatCannotBeCreatedFailsConnectServer()
    {
        // The driver type string cannot be resolved, so Initialize fails with 15002 and the module
        // faults.
        var plc = new OmronPLCProxy("PlcNoDriver", new BaseLightTower("PlcNoDriverTower"), "No.Such.Driver, Stubs", "No.Such.Driver, Stubs");
        Assert.Equal("15002", plc.Initialize().WaitForCompletion().ErrorCode);
        Assert.Equal("Faulted", Host.Value("PlcNoDriver", "ModuleState"));
        // A later ConnectServer fails with the same code in its text and does not clear the fault.
        Response response = Host.Post("PlcNoDriver", "ConnectServer");
        Assert.Equal(ResponseCode.Failed, response.Code);
        Assert.Equal("15002", response.Text);
        Assert.Equal("Faulted", Host.Value("PlcNoDriver", "ModuleState"));
    }

    [Fact]
    public void SwitchingSimulationModeMakesANewDriver()
    {
        var plc = Host.NewPLC("PlcSwitch");
        var driver = plc.PLCDriver;
        // Switching the simulation mode replaces the driver with a new instance that starts
        // disconnected.
        Host.Post("PlcSwitch", "SetSimulateMode", "Mode", true);
        Assert.Equal(false, Host.Value("PlcSwitch", "IsConnected"));
        Assert.NotSame(driver, plc.PLCDriver);
    }

    [Fact]
    public void ShutdownDisconnectsOnce()
    {
        var plc = Host.NewPLC("PlcShutdown");
        var driver = (SimulatedOmronPLC)plc.PLCDriver;
        Assert.True(plc.Shutdown().WaitForCompletion().Succeeded);
        Assert.False(driver.IsConnected);
        Assert.Equal(false, Host.Value("PlcShutdown", "IsConnected"));

        // Reconnecting the old driver by hand shows that a second Shutdown still succeeds but does
        // not disconnect it again.
        driver.ConnectServer();
        Assert.True(plc.Shutdown().WaitForCompletion().Succeeded);
        Assert.True(driver.IsConnected);
    }
}
