using Microsoft.Win32;
using Serilog;
using System;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Ipc;
using System.Runtime.Remoting.Lifetime;
using System.Security.Permissions;
using System.Threading;

namespace JalviLor.Manager
{
    /// <summary>
    /// One instance per user. The first instance publishes an InstanceProxy over IPC remoting and
    /// waits on a named event; a later instance passes its command line through the proxy, sets
    /// the event and is told to exit.
    /// </summary>
    public static class ApplicationSetup
    {
        /// <summary>
        /// Kept for the life of the process, so the named event stays open.
        /// </summary>
        private static EventWaitHandle instanceEvent;

        /// <summary>
        /// True for the first instance, whose callback then runs for every later one.
        /// </summary>
        public static bool InitializeAsFirstInstance(string uniqueName, EventHandler<InstanceCallbackEventArgs> callback)
        {
            string[] commandLineArgs = Environment.GetCommandLineArgs();
            instanceEvent = new EventWaitHandle(false, EventResetMode.AutoReset, uniqueName, out bool isFirstInstance);
            if (isFirstInstance)
            {
                ChannelServices.RegisterChannel(new IpcServerChannel(uniqueName), false);
                RemotingConfiguration.RegisterWellKnownServiceType(typeof(InstanceProxy), nameof(InstanceProxy), WellKnownObjectMode.Singleton);
                new InstanceProxy().SetCommandLineArgs(true, commandLineArgs);

                ThreadPool.RegisterWaitForSingleObject(instanceEvent, (state, timedOut) =>
                {
                    callback(state, new InstanceCallbackEventArgs(InstanceProxy.IsFirstInstance, InstanceProxy.CommandLineArgs));
                }, null, Timeout.Infinite, false);
                return true;
            }

            ChannelServices.RegisterChannel(new IpcClientChannel(), false);
            var proxy = (InstanceProxy)Activator.GetObject(typeof(InstanceProxy), $"ipc://{uniqueName}/{nameof(InstanceProxy)}");
            proxy.SetCommandLineArgs(false, commandLineArgs);
            instanceEvent.Set();
            return false;
        }
    }

    /// <summary>
    /// Carries arguments from a new instance to the first one. Because of MarshalByRefObject, calls
    /// run in the process that created the object. The properties are static, so values set through
    /// the proxy are seen process-wide.
    /// </summary>
    [Serializable]
    [PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
    class InstanceProxy : MarshalByRefObject
    {
        #region Public Properties
        /// <summary>
        /// Indikuje, zda aplikace je nově spuštěna jako první instance
        /// </summary>
        public static bool IsFirstInstance { get; internal set; }

        /// <summary>
        /// Řetězce s parametry z příkazové řádky. Pokud jde o první instanci, paramtetry jsou prázdné
        /// </summary>
        public static string[] CommandLineArgs { get; internal set; }
        #endregion

        #region Public Methods
        /// <summary>
        /// Tato metoda je aktivována klientem, když chce poslat argumenty z nové instance na první.
        /// </summary>
        /// <param name="isFirstInstance">Indikuje, zda aplikace je nově spuštěna jako první instance</param>
        /// <param name="commandLineArgs">Pole řetezců s parametry z příkazové řádky pro novou instanci</param>
        public void SetCommandLineArgs(bool isFirstInstance, String[] commandLineArgs)
        {
            // Each call replaces the previous values; nothing is queued.
            IsFirstInstance = isFirstInstance;
            CommandLineArgs = commandLineArgs;
        }
        #endregion
    }
}
namespace JalviLor.Manager
{
    #region InstanceCallbackEventArgs
    /// <summary>
    /// Parametry pro InstanceCallbackEvent
    /// </summary>
    public class InstanceCallbackEventArgs : EventArgs
    {
        #region Internal (loucí) Constructor
        /// <summary>
        /// Konstruktor třídy
        /// </summary>
        /// <param name="isFirstInstance">Indikuje, zda aplikace je nově spuštěna jako první instance</param>
        /// <param name="commandLineArgs">Řetězce s parametry předanými z příkazové řádky nebo adresy z browseru pro novou instanci aplikace</param>
        internal InstanceCallbackEventArgs(Boolean isFirstInstance, String[] commandLineArgs)
        {
            // The array is stored as given, without copying.
            IsFirstInstance = isFirstInstance;
            CommandLineArgs = commandLineArgs;
        }
        #endregion
        #region Public Properties
        /// <summary>
        /// Indikuje, zda aplikace je nově spuštěna jako první instance
        /// </summary>
        public Boolean IsFirstInstance { get; private set; }

        /// <summary>
        /// Řetězce s parametry předanými z příkazové řádky nebo adresy z browseru pro novou instanci aplikace
        /// </summary>
        public String[] CommandLineArgs { get; private set; }
        #endregion
    }
    #endregion
}
