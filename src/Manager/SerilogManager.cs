/*
 * Builds the global Serilog logger once at startup, enriching events with thread, machine,
 * version, update location, project and user, and sends them to a Seq server.
 */
using JalviLor.Manager;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using System;

namespace JalviLor.Manager
{
    public static class SerilogManager
    {
        public static void Init()
        {
            // Shared with the Seq sink as its control switch, so the server can move the level up
            // or down from Information; the sink itself passes every level.
            var levelSwitch = new LoggingLevelSwitch(LogEventLevel.Information);
            

            var serilog = new LoggerConfiguration()
                .MinimumLevel.ControlledBy(levelSwitch)
                .Enrich.WithThreadId()
                .Enrich.WithMachineName()
                .Enrich.WithProperty("Version", ClickOnceUpdater.Instance.GetVersion())
                .Enrich.WithProperty("UpdateLocation", ClickOnceUpdater.Instance.GetUpdateLocation())
                .Enrich.WithProperty("Project", "JalviLor")
                .Enrich.WithProperty("User", Environment.UserName)
                .Enrich.FromLogContext()
                .WriteTo.Seq("https://seq.example:5341", restrictedToMinimumLevel: LogEventLevel.Verbose, apiKey: "SEQ_API_KEY", controlLevelSwitch: levelSwitch);
           Serilog.Log.Logger = serilog.CreateLogger();

            Serilog.Log.Information("Initialization JalviLor");
        }
    }
}
